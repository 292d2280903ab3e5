/*
 * A stateless facade over the product category service. Each method resolves
 * IProductCategoryService from GlobalContainer at call time and returns that service's result
 * unchanged, so the methods can be called in any order. Only GetCategoriesByIds adds logic of its
 * own: it answers null or empty input locally with a fresh empty list.
 */
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Extensions;
using Product.Core.Interfaces;
using MiveDor.Cashier.Service.Interface;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.Product
{
    /// <summary>
    /// 产品分类服务
    /// </summary>
    public class ProductCategoryDtoService 
    {
        /// <summary>
        /// 获取有限个分类
        /// </summary>
        /// <param name="categoryIds"></param>
        /// <returns></returns>
        public List<PosProductCategoryDto> GetCategoriesByIds(IEnumerable<long> categoryIds)
        {
            // A null or empty id sequence returns early, so the container is not resolved and
            // callers always get a list back rather than null.
            if (categoryIds.IsNullOrEmpty())
            {
                return new List<PosProductCategoryDto>();
            }
           // The service is resolved on every call rather than cached, so whichever registration
           // is current in GlobalContainer is the one used.
           return GlobalContainer.Resolve<IProductCategoryService>().GetCategoriesByIds(categoryIds);
        }

        /// <summary>
        /// 获取单个分类
        /// </summary>
        /// <param name="categoryId"></param>
        /// <returns></returns>
        public PosProductCategoryDto GetCategoryById(long categoryId)
        {
            // This method has no guard, so whatever the resolved service returns for an unknown id
            // is passed straight through.
            return GlobalContainer.Resolve<IProductCategoryService>().GetCategoryById(categoryId);
        }

        /// <summary>
        /// 业务场景展示分类时的排序方式，这里的分类顺序必须和主页面左侧分类栏的一致
        /// <para>（注意：该接口仅返回一级分类，若有子分类，子分类交由上层应用排序处理）</para>
        /// </summary>
        /// <returns></returns>
        public List<PosProductCategoryDto> GetSortedTopLevelCategories()
        {
            // Both the top-level-only filter and the ordering described above are carried out by
            // the resolved service; this method only forwards the call.
            return GlobalContainer.Resolve<IProductCategoryService>().GetSortedTopLevelCategories();
        }

        /// <summary>
        /// 获取所有可用的分类列表（菜单列表）
        /// </summary>
        /// <returns></returns>
        public List<PosProductCategoryDto> GetAllSortedCategoryItems()
        {
            // Forwarded unchanged; both filtering and sorting happen inside the resolved service.
            return GlobalContainer.Resolve<IProductCategoryService>().GetAllSortedCategoryItems();
        }
        /// <summary>
        /// 获取按权重排序的分类
        /// </summary>
        /// <returns></returns>
        public List<PosProductCategoryDto> GetCategoryListByWeightWay()
        {
            // Weight ordering is computed entirely by the resolved service.
            return GlobalContainer.Resolve<IProductCategoryService>().GetCategoryListByWeightWay();
        }
    }
}
