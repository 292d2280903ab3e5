using System.Collections.Generic;
using System.Threading.Tasks;
using Product.Model;
using Product.Model.Response;
using MiveDor.Cashier.Dtos.Product;

namespace Product.Core.Interfaces
{
    /// <summary>
    /// Categories are queried by pcType, a category type used as a filter.
    /// </summary>
    public interface IProductCategoryService
    {
        /// <summary>
        /// Ids with no matching category are simply absent from the returned list.
        /// </summary>
        List<PosProductCategoryDto> GetCategoriesByIds(IEnumerable<long> categoryIds);

        PosProductCategoryDto GetCategoryById(long categoryId);
        /// <summary>
        /// 获取顶层类目集合
        /// </summary>
        /// <returns></returns>
        List<PosProductCategoryDto> GetSortedTopLevelCategories();
        /// <summary>
        /// 获取所有的类目信息
        /// </summary>
        /// <returns></returns>
        List<PosProductCategoryDto> GetAllSortedCategoryItems();

        /// <summary>
        /// 获取子类目
        /// </summary>
        /// <param name="pcType">根据类目类型查询</param>
        /// <returns></returns>
        List<PosProductCategoryDto> GetAllChildCategoryItemsByTenanId(int pcType);

        /// <summary>
        /// 获取父类目信息
        /// </summary>
        /// <returns></returns>
        List<PosProductCategoryDto> GetAllParentCategoryItemsByTenanId(int pcType);
        /// <summary>
        /// 获取所有的类目信息
        /// </summary>
        /// <returns></returns>
        List<PosProductCategoryDto> GetAllCategoryItemsByTenanId(int pcType);
        /// <summary>
        /// 获取默认的一个类目
        /// </summary>
        /// <returns></returns>
        PosProductCategoryDto GetDefultCategoryItem(int pcType);

        /// <summary>
        /// Looks up a single category by a type name instead of by id.
        /// </summary>
        PosProductCategoryDto GetNameCategoryItem(string nameType);

        /// <summary>
        /// Returns the categories that hold weighed products.
        /// </summary>
        List<PosProductCategoryDto> GetCategoryListByWeightWay();
        /// <summary>
        /// 新增类目接口
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="showNumber"></param>
        /// <param name="categoryPath"></param>
        /// <param name="parentId"></param>
        /// <param name="level"></param>
        void AddCategory(string id, string name, long? showNumber,string categoryPath, string parentId = "0", int level = 1);
        /// <summary>
        /// 更新类目
        /// </summary>
        void UpdateCategory(string id, string name, long? showNumber, int status = 1);
        /// <summary>
        /// 更新类目排序
        /// </summary>
        /// <param name="sortDto"></param>
        void UpdateSort(List<ProductCategorySortDto> sortDto);


        /// <summary>
        /// 删除产品类目
        /// </summary>
        /// <returns></returns>
        Task<ProductResBase<string>> DelectedCategoryRequest(ProductCategoryDelReq ids);
    }
}
