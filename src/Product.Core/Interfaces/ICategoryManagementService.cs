/*
 * Async contract that creates a product category from a name and an optional parent id and returns
 * the new ClassicalInfo.
 */
using System.Threading.Tasks;
using MiveDor.Cashier.Common.Model;

namespace Product.Core.Interfaces
{
    public interface ICategoryManagementService
    {
        /// <summary>
        /// 新增分类
        /// </summary>
        /// <param name="categoryName">新分类名称</param>
        /// <param name="parentId">新分类父ID</param>
        /// <returns></returns>
        Task<ClassicalInfo> AddCategory(string categoryName, string parentId = null);
    }
}
