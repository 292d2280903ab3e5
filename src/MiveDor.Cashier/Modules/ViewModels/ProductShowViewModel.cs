/*
 * Drives the product panel of the checkout page. On view load it fills the category list from the
 * sorted top-level categories, filtered by the category-show setting, selects the first one and
 * loads page one. Category clicks, the next and previous commands, and reload all go through
 * LoadPage. LoadPage queries salable products under the selected category's path, Rows × Columns
 * at a time, and updates PageIndex and Products only when the requested page exists. A product
 * click is passed to ParentViewModel, so the hosting page must set it for selections to reach the
 * cart.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.Sys;

namespace MiveDor.Cashier.Modules.ViewModels
{
    /// <summary>
    /// 收银页的商品展示：前台分类、分类下的商品分页，点选商品交给所在页面加入购物车
    /// </summary>
    public class ProductShowViewModel : BindableBase
    {
        /// <summary>
        /// 商品区的行数，与商品列表控件的默认行数一致
        /// </summary>
        private const int Rows = 4;

        /// <summary>
        /// 商品区的列数，与商品列表控件的默认列数一致
        /// </summary>
        private const int Columns = 6;

        /// <summary>
        /// Both services are created directly with new, so each view model owns its own instances.
        /// </summary>
        private readonly ProductService _productService = new ProductService();
        private readonly ProductSettingService _productSettingService = new ProductSettingService();

        public ProductShowViewModel()
        {
            SelectCategoryCommand = new DelegateCommand<PosProductCategoryDto>(SelectCategory);
            SelectProductCommand = new DelegateCommand<PosProductModelDto>(SelectProduct);
            // Both commands only pass the target page number; LoadPage rejects page 0 and empty
            // pages past the first, so the buttons need no bounds checks of their own.
            NextPageCommand = new DelegateCommand(() => LoadPage(PageIndex + 1));
            PrevPageCommand = new DelegateCommand(() => LoadPage(PageIndex - 1));
        }

        /// <summary>
        /// 商品展示设置
        /// </summary>
        public static ProductShowInfo productShowInfo => Pos.Instance.Data.ProductShowInfo ?? new ProductShowInfo();

        /// <summary>
        /// 展示模式
        /// </summary>
        public EnumShowMode EnumShowMode { get; set; }

        public IContainerProvider Provider { get; set; }

        /// <summary>
        /// 所在页面，点选的商品交给它
        /// </summary>
        public MiveDorViewModelBase ParentViewModel { get; set; }

        public ObservableCollection<PosProductCategoryDto> Categories { get; } = new ObservableCollection<PosProductCategoryDto>();

        private PosProductCategoryDto _selectedCategory;

        public PosProductCategoryDto SelectedCategory
        {
            get { return _selectedCategory; }
            set { SetProperty(ref _selectedCategory, value); }
        }

        private ObservableCollection<PosProductModelDto> _products = new ObservableCollection<PosProductModelDto>();

        /// <summary>
        /// 当前页的商品
        /// </summary>
        public ObservableCollection<PosProductModelDto> Products
        {
            get { return _products; }
            set { SetProperty(ref _products, value); }
        }

        private int _pageIndex = 1;

        /// <summary>
        /// 当前页，从1开始
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { SetProperty(ref _pageIndex, value); }
        }

        /// <summary>
        /// 每页商品数
        /// </summary>
        public int PageSize => Rows * Columns;

        public DelegateCommand<PosProductCategoryDto> SelectCategoryCommand { get; }

        public DelegateCommand<PosProductModelDto> SelectProductCommand { get; }

        public DelegateCommand NextPageCommand { get; }

        public DelegateCommand PrevPageCommand { get; }

        /// <summary>
        /// 视图加载后读取前台分类和第一个分类的第一页商品
        /// </summary>
        public void InitProductShowContainer(ProductShowView view)
        {
            // The list is cleared first, so calling this again does not duplicate categories.
            Categories.Clear();
            var shown = _productSettingService.GetCategoryShow();
            var categories = new ProductCategoryDtoService().GetSortedTopLevelCategories();
            // An empty show list means no filter, and every top-level category is kept. Otherwise
            // only categories whose Id appears in the list are kept, in the sorted order from
            // GetSortedTopLevelCategories rather than the setting's order.
            foreach (var category in categories.Where(o => shown.Count == 0 || shown.Any(s => s.Id == o.Id)))
            {
                Categories.Add(category);
            }

            // With no categories, SelectedCategory becomes null and LoadPage searches without a
            // category path.
            SelectedCategory = Categories.FirstOrDefault();
            LoadPage(1);
        }

        /// <summary>
        /// 重新读取当前分类的第一页商品
        /// </summary>
        public void ReloadCurrentCategoryProductsFirstPage()
        {
            LoadPage(1);
        }

        private void SelectCategory(PosProductCategoryDto category)
        {
            SelectedCategory = category;
            LoadPage(1);
        }

        private void SelectProduct(PosProductModelDto product)
        {
            if (product != null)
            {
                // If ParentViewModel is not set, the click does nothing.
                ParentViewModel?.AddSelectedProduct(product);
            }
        }

        private void LoadPage(int pageIndex)
        {
            // Pressing previous on page 1 asks for page 0, which stops here without running a
            // query.
            if (pageIndex < 1)
                return;

            var searchParam = new ProductSearchParam { OnlySalableStatus = true };
            if (SelectedCategory != null)
            {
                searchParam.CategoryPath = SelectedCategory.CategoryPath;
            }

            // Results are sorted by barcode ascending. With 4 rows and 6 columns a page holds 24
            // products, so page 3 covers products 49 to 72.
            var products = _productService.SearchProductModelsPaging(PageSize, pageIndex, searchParam, ProductSortType.BarcodeAsc,
                productShowInfo.IsShowProductSpec, EnumShowMode);
            // Past the last page nothing is shown, so the current page stays.
            if (pageIndex > 1 && (products == null || products.Count == 0))
                return;

            // PageIndex changes only after a non-empty result or on page 1, so the commands cannot
            // move it past the last page.
            PageIndex = pageIndex;
            // A new collection is assigned instead of clearing the old one, which raises a single
            // change notification for Products. A null search result becomes an empty list.
            Products = new ObservableCollection<PosProductModelDto>(products ?? new System.Collections.Generic.List<PosProductModelDto>());
        }
    }
}
