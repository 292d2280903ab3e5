/*
 * Creates a product category by first registering it with the remote category service and then,
 * only on success, mirroring it into the local product category store under the id the remote
 * service returned, before building a ClassicalInfo view model for the UI. The display position is
 * one past the largest ShowNumber among the new entry's siblings in the local store (tenant 0).
 * Top-level entries are saved with level 1, parent "0" and a path equal to their own id. Child
 * entries are saved with level 2, the given parent id and a path of "id,parentId". Any exception
 * is logged and turned into a null result.
 */
using NLog;
using Product.Core.Interfaces;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Interface;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.Product
{
    /// <summary>
    /// 分类管理服务
    /// </summary>
    public class CategoryManagementService : ICategoryManagementService
    {
        /// <summary>
        /// 远程分类服务
        /// </summary>
        private readonly ICategoryService _categoryService;
        /// <summary>
        /// 商品中心分类服务
        /// </summary>
        private readonly IProductCategoryService _productCategoryService;

        /// <summary>
        /// Written to only by AddCategory's catch block, so failures surface as a log entry plus a
        /// null return.
        /// </summary>
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 初始化<see cref="CategoryManagementService"/>
        /// </summary>
        /// <param name="categoryService">分类服务</param>
        /// <param name="productCategoryService">本地商品分类服务</param>
        public CategoryManagementService(ICategoryService categoryService, IProductCategoryService productCategoryService)
        {
            _categoryService = categoryService;
            _productCategoryService = productCategoryService;
        }

        /// <summary>
        /// 添加分类
        /// </summary>
        /// <param name="categoryName">分类名称</param>
        /// <param name="parentId">父级ID</param>
        /// <returns></returns>
        public async Task<ClassicalInfo> AddCategory(string categoryName,string parentId=null)
        {
            try
            {
                ProductCategoryVo category = new ProductCategoryVo();
                category.PcName = categoryName;
                ClassicalInfo newClassicalInfo=null;
                // A null or empty parentId selects the top-level branch; any other string is taken
                // as the parent's id.
                if (string.IsNullOrEmpty(parentId))//一级分类
                {
                    var categories = _productCategoryService.GetAllCategoryItemsByTenanId(0).Where(c => c.PcLevel==1).ToList();
                    // Example: top-level siblings with ShowNumber 1, 3 and 4 give the new category
                    // 5; with no siblings it gets 1.
                    category.ShowNumber = categories.Any() ? categories.Max(t => t.ShowNumber) + 1 : 1;
                    //提交分类信息
                    var result = await _categoryService.AddCategory(category, null, 1);
                    if (result.Success)
                    {
                      // The returned data has its square brackets stripped, so "[123]" becomes the
                      // id "123".
                      var id=  result.Data.Replace("[","").Replace("]","");
                      _productCategoryService.AddCategory(id, categoryName, category.ShowNumber, id.ToString(), "0", 1);
                        newClassicalInfo = new ClassicalInfo()
                        {
                            Childrens = new System.Collections.ObjectModel.ObservableCollection<ChildrenInfo>(),
                            Id = id,
                            IsDefault = false,
                            IsShow = true,
                            IsType = false,
                            Name = categoryName,
                            ShowNumber = (int)category.ShowNumber.Value
                        };
                    }
                    else
                    {
                        // The toast prefers Message and falls back to ReturnMsg; newClassicalInfo
                        // stays null, so the caller receives null.
                        MiveDor.Cashier.Common.Toast.Toast.Show(result.Message ?? result.ReturnMsg);
                    }
                }
                else//子级分类
                {
                    // Siblings are the local items whose ParentId, as a string, equals parentId;
                    // their level is not checked.
                    var categories = _productCategoryService.GetAllCategoryItemsByTenanId(0).Where(c => c.ParentId.ToString()== parentId).ToList();
                    category.ShowNumber = categories.Any() ? categories.Max(t => t.ShowNumber) + 1 : 1;
                    var result = await _categoryService.AddCategory(category,parentId, 2);
                    // A failed child creation shows no toast and simply leaves the result null.
                    if (result.Success)
                    {
                        var id = result.Data.Replace("[", "").Replace("]", "");
                        // The path puts the new id first, then the parent: id "57" under parent
                        // "12" gives "57,12".
                        var pspath = id + "," + parentId;
                       
                        _productCategoryService.AddCategory(id, categoryName, category.ShowNumber, pspath, parentId, 2);
                        // PcNo carries the parent id so the view model can be placed under its
                        // parent.
                        newClassicalInfo = new ClassicalInfo()
                        {
                            Childrens = new System.Collections.ObjectModel.ObservableCollection<ChildrenInfo>(),
                            Id = id,
                            IsDefault = false,
                            IsShow = true,
                            IsType = false,
                            Name = categoryName,
                            ShowNumber = (int)category.ShowNumber.Value,
                            PcNo = parentId
                        };
                    }
                  
                }
                // The result is non-null only when the remote call succeeded and the local write
                // did not throw.
                return newClassicalInfo;

            }
            catch (Exception e)
            {
                // This catches failures from the remote call, the local store, and the ShowNumber
                // conversion alike.
                _logger.Error(e, "添加分类失败");
                return null;
            }
        }
    }
}
