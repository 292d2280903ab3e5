/*
 * Asynchronous category operations for add, delete, update and sort, each returning a
 * DistributedResponseBase of string. Every member is marked Obsolete, so each call site gets a
 * compiler warning.
 */
using System.Threading.Tasks;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Service.Interface
{
    public interface ICategoryService:IService
    {
        [System.Obsolete("此方法已过时")]
        Task<DistributedResponseBase<string>> AddCategory(ProductCategoryVo category, string parentId = null,int pcLevel=1);
        [System.Obsolete("此方法已过时")]
        Task<DistributedResponseBase<string>> DelectedCategory(ProductCategoryDelReq ids);
        [System.Obsolete("此方法已过时")]
        Task<DistributedResponseBase<string>> UpdateCategory(ProductCategoryPutReq req);
        [System.Obsolete("此方法已过时")]
        Task<DistributedResponseBase<string>> SortCategory(ProductCategorySortReq req);
    }
}
