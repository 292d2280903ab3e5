/*
 * Shows a Prism dialog for picking products. The user can page through all products, browse by
 * first- and second-level category, or search by name, and OK returns the picked products.
 * OnDialogOpened reads the caller's parameters, loads the categories and the first page of
 * products, adds any preselected products and marks their rows. Two collections hold the state:
 * ProductDatas is the list on screen and SelectedProducts is the selection, which spans every list
 * shown. The two are matched by Id. IsQueryAllProduct and _queryCategory decide whether LoadMore
 * pages the full list, pages the current category, or does nothing after a name search. A
 * selection is capped at 500 products, and at MaxSelectCount when that is given.
 */
using Mapster;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Core.Interfaces;
using Product.Infrastructure.Extensions;
using Product.Stock.Views;
using MiveDor.Cashier.Common.PagingBase;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Dtos.Product;
using NLog;
using MiveDor.Cashier.Common.Util;

namespace Product.Stock.ViewModels
{
    /// <summary>
    /// Implements IDialogAware, so Prism calls OnDialogOpened and OnDialogClosed and closes the
    /// dialog when RequestClose is raised. The paging members PageSize, PageIndex, HasMoreItems and
    /// ResetPagination are not declared here and come from PaginationBase.
    /// </summary>
    public class SelectProductViewModel : PaginationBase, IDialogAware
    {
        /// <summary>
        /// 一级分类标识
        /// </summary>
        private const int FirstCategoryLevel = 1;

        /// <summary>
        /// 二级分类标识
        /// </summary>
        private const int SecondCategoryLevel = 2;

        /// <summary>
        /// 最大商品数量
        /// </summary>
        private const int MaxProductCount = 500;

        /// <summary>
        /// 分页加载锁对象
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// 是否正在加载中（分页标识）
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// 选择商品对话框视图
        /// </summary>
        public SelectProductView _currentView;

        /// <summary>
        /// 容器提供者
        /// </summary>
        private readonly IContainerProvider _containerProvider;
        /// <summary>
        /// 取消按钮命令
        /// </summary>
        private DelegateCommand _cancelCommand;
        /// <summary>
        /// 确定按钮命令
        /// </summary>
        private DelegateCommand _okCommand;
        /// <summary>
        /// 全选按钮命令
        /// </summary>
        private DelegateCommand _allCheckedCommand;
        /// <summary>
        /// 搜索框文本
        /// </summary>
        private string _searchText;
        /// <summary>
        /// 最大选择数量
        /// </summary>
        private string _maxSelectCount;
        /// <summary>
        /// 是否显示最大选择数量文本框
        /// </summary>
        private bool _isShowMaxSelectCount;
        /// <summary>
        /// 是否过滤主规格商品
        /// </summary>
        private bool _isFilterMasterProduct;
        /// <summary>
        /// 主规格ID
        /// </summary>
        private string _masterSpecId;
        /// <summary>
        /// 查询所有商品命令（内部使用）
        /// </summary>
        private DelegateCommand queryAllProductCommand;
        /// <summary>
        /// 是否全选
        /// </summary>
        private bool _isAllChecked;
        /// <summary>
        /// 是否查询所有商品
        /// </summary>
        private bool _isQueryAllProduct;
        /// <summary>
        /// 商品分类列表
        /// </summary>
        private ObservableCollection<PosProductCategoryDto> _productCategoryList;
        /// <summary>
        /// 已选择商品列表
        /// </summary>
        private ObservableCollection<SelectProductModelDto> _selectedProducts = new ObservableCollection<SelectProductModelDto>();
        /// <summary>
        /// 二级分类列表
        /// </summary>
        private ObservableCollection<PosProductCategoryDto> _secondLevelCategoryList;
        /// <summary>
        /// 选中的一级分类
        /// </summary>
        private PosProductCategoryDto selectedCategory;
        /// <summary>
        /// 选中的二级分类
        /// </summary>
        private PosProductCategoryDto selectSecondLevelCategory;
        /// <summary>
        /// 商品数据列表
        /// </summary>
        private ObservableCollection<SelectProductModelDto> _productDatas;
        /// <summary>
        /// 商品分类服务接口
        /// </summary>
        private readonly IProductCategoryService _productCategoryService;
        /// <summary>
        /// 商品服务接口
        /// </summary>
        private readonly IProductService _productService;
        /// <summary>
        /// 日志接口
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// 区域管理接口
        /// </summary>
        private IRegionManager _regionManager;
        /// <summary>
        /// 查询类型
        /// </summary>
        private string _queryType = string.Empty;
        /// <summary>
        /// 称重方式
        /// </summary>
        private string _weightWay = string.Empty;
        /// <summary>
        /// 当前查询的分类（级别、Id），不按分类查询时为空
        /// </summary>
        private Tuple<int, long> _queryCategory;
        /// <summary>
        /// 所有分类列表
        /// </summary>
        private List<PosProductCategoryDto> _allCategoryList = new List<PosProductCategoryDto>();
        /// <summary>
        /// 弹窗标题
        /// </summary>
        private string _title;

        /// <summary>
        /// 取消按钮命令
        /// </summary>
        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand; }
            set
            {
                // Assigning the same command instance again returns early, so bindings are not
                // told of a change that did not happen; the other setters use the same guard.
                if (Equals(_cancelCommand, value))
                {
                    return;
                }

                _cancelCommand = value;
                RaisePropertyChanged(nameof(CancelCommand));
            }
        }

        /// <summary>
        /// 确定按钮命令
        /// </summary>
        public DelegateCommand OkCommand
        {
            get { return _okCommand; }
            set
            {
                if (Equals(_okCommand, value))
                {
                    return;
                }

                _okCommand = value;
                RaisePropertyChanged(nameof(OkCommand));
            }
        }

        /// <summary>
        /// 全选按钮命令
        /// </summary>
        public DelegateCommand AllCheckedCommand
        {
            get { return _allCheckedCommand; }
            set
            {
                if (Equals(_allCheckedCommand, value))
                {
                    return;
                }

                _allCheckedCommand = value;
                RaisePropertyChanged(nameof(AllCheckedCommand));
            }
        }

        /// <summary>
        /// 加载更多命令
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get
            {
                // Each read builds a new DelegateCommand.
                // RaisePropertyChanged(nameof(LoadMoreCommand)) in other setters therefore makes
                // bindings pick up a fresh instance; it does not run anything.
                return new DelegateCommand(LoadMore);
            }
        }

        /// <summary>
        /// 搜索商品命令
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return new DelegateCommand(Search);
            }
        }

        /// <summary>
        /// 回车搜索命令
        /// </summary>
        public ICommand EnterCmd
        {
            get
            {
                return new DelegateCommand(Enter);
            }
        }

        /// <summary>
        /// 清空搜索文本命令
        /// </summary>
        public ICommand ClearTextCommand
        {
            get
            {
                // Only empties the search text, which raises change notifications. It does not
                // reload the list; the next Search with blank text does that.
                return new DelegateCommand(() => { SearchText = string.Empty; });
            }
        }

        /// <summary>
        /// 单选选中命令
        /// </summary>
        public DelegateCommand<object> CheckCommand
        {
            get
            {
                // CheckSingleProduct uses the item's IsChecked as it stands, while
                // CheckRollCommand below flips IsChecked itself before acting.
                return new DelegateCommand<object>(CheckSingleProduct);
            }
        }

        /// <summary>
        /// 滚动选中命令
        /// </summary>
        public DelegateCommand<object> CheckRollCommand
        {
            get
            {
                return new DelegateCommand<object>(CheckRollProduct);
            }
        }

        /// <summary>
        /// 显示子分类命令
        /// </summary>
        public DelegateCommand<object> ShowChildCommand
        {
            get
            {
                return new DelegateCommand<object>(DisplaySecondCategory);
            }
        }

        /// <summary>
        /// 窗口加载完成命令
        /// </summary>
        public DelegateCommand<SelectProductView> LoadedCommand
        {
            get
            {
                // The view passes itself in, so Loaded can keep a reference and set keyboard
                // focus.
                return new DelegateCommand<SelectProductView>(Loaded);
            }
        }

        /// <summary>
        /// 搜索关键词
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // Ordinal comparison treats null and empty as different, so going from null to an
                // empty string still raises notifications.
                if (string.Equals(_searchText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _searchText = value;
                // Setting the text never starts a search by itself; Search runs only through
                // SearchCommand or EnterCmd.
                RaisePropertyChanged(nameof(SearchCommand));
                RaisePropertyChanged(nameof(EnterCmd));
                RaisePropertyChanged(nameof(SearchText));
            }
        }

        /// <summary>
        /// 最大选择数量
        /// </summary>
        public string MaxSelectCount
        {
            get { return _maxSelectCount; }
            set
            {
                if (string.Equals(_maxSelectCount, value, StringComparison.Ordinal))
                {
                    return;
                }

                // The limit is stored as text and parsed with ToInt on every check in SafeAdd and
                // Ok. Null or empty means that only the 500 cap applies.
                _maxSelectCount = value;
                RaisePropertyChanged(nameof(CheckCommand));
                RaisePropertyChanged(nameof(CheckRollCommand));
                RaisePropertyChanged(nameof(MaxSelectCount));
            }
        }

        /// <summary>
        /// 是否显示最大选择数量
        /// </summary>
        public bool IsShowMaxSelectCount
        {
            get { return _isShowMaxSelectCount; }
            set
            {
                if (_isShowMaxSelectCount == value) { return; }
                _isShowMaxSelectCount = value;
                RaisePropertyChanged(nameof(IsShowMaxSelectCount));
            }
        }

        /// <summary>
        /// 是否过滤主规格商品
        /// </summary>
        public bool IsFilterMasterProduct
        {
            get { return _isFilterMasterProduct; }
            set
            {
                // This flag and MasterSpecId are passed to GetProductInfosByPaging for the full
                // list and are checked by Search to drop the master-spec product from name
                // results.
                if (_isFilterMasterProduct == value) { return; }
                _isFilterMasterProduct = value;
                RaisePropertyChanged(nameof(LoadMoreCommand));
                RaisePropertyChanged(nameof(SearchCommand));
                RaisePropertyChanged(nameof(EnterCmd));
                RaisePropertyChanged(nameof(QueryAllProductCommand));
                RaisePropertyChanged(nameof(IsFilterMasterProduct));
            }
        }

        /// <summary>
        /// 主规格ID
        /// </summary>
        public string MasterSpecId
        {
            get { return _masterSpecId; }
            set
            {
                if (string.Equals(_masterSpecId, value, StringComparison.Ordinal))
                {
                    return;
                }

                _masterSpecId = value;
                RaisePropertyChanged(nameof(LoadMoreCommand));
                RaisePropertyChanged(nameof(SearchCommand));
                RaisePropertyChanged(nameof(EnterCmd));
                RaisePropertyChanged(nameof(QueryAllProductCommand));
                RaisePropertyChanged(nameof(MasterSpecId));
            }
        }

        /// <summary>
        /// 查询所有商品命令（内部使用）
        /// </summary>
        public ICommand QueryAllProductCommand
        {
            get
            {
                // Unlike the other command getters, this one creates its command once and returns
                // the same instance on every later read.
                if (queryAllProductCommand == null)
                {
                    queryAllProductCommand = new DelegateCommand(QueryAllProduct);
                }

                return queryAllProductCommand;
            }
        }

        /// <summary>
        /// 是否全选
        /// </summary>
        public bool IsAllChecked
        {
            get { return _isAllChecked; }
            set
            {
                if (_isAllChecked == value) { return; }
                _isAllChecked = value;
                RaisePropertyChanged(nameof(IsAllChecked));
            }
        }

        /// <summary>
        /// 是否查询所有商品
        /// </summary>
        public bool IsQueryAllProduct
        {
            get { return _isQueryAllProduct; }
            set
            {
                // True means LoadMore pages the full list. False together with a null
                // _queryCategory, as after a name search, makes LoadMore return at once.
                if (_isQueryAllProduct == value) { return; }
                _isQueryAllProduct = value;
                RaisePropertyChanged(nameof(IsQueryAllProduct));
            }
        }

        /// <summary>
        /// 商品分类列表
        /// </summary>
        public ObservableCollection<PosProductCategoryDto> ProductCategoryList
        {
            get { return _productCategoryList; }
            set
            {
                if (Equals(_productCategoryList, value))
                {
                    return;
                }

                // Holds only first-level categories; InitCategroy keeps every level in
                // _allCategoryList for ShowCategory to draw children from.
                _productCategoryList = value;
                RaisePropertyChanged(nameof(SearchCommand));
                RaisePropertyChanged(nameof(EnterCmd));
                RaisePropertyChanged(nameof(ShowChildCommand));
                RaisePropertyChanged(nameof(QueryAllProductCommand));
                RaisePropertyChanged(nameof(ProductCategoryList));
            }
        }

        /// <summary>
        /// 已选择商品列表
        /// </summary>
        public ObservableCollection<SelectProductModelDto> SelectedProducts
        {
            get { return _selectedProducts; }
            set
            {
                if (Equals(_selectedProducts, value))
                {
                    return;
                }

                // Swapping in a different collection notifies the command properties as well as
                // the list, so bindings re-read them.
                _selectedProducts = value;
                RaisePropertyChanged(nameof(SearchCommand));
                RaisePropertyChanged(nameof(EnterCmd));
                RaisePropertyChanged(nameof(CheckCommand));
                RaisePropertyChanged(nameof(CheckRollCommand));
                RaisePropertyChanged(nameof(ShowChildCommand));
                RaisePropertyChanged(nameof(QueryAllProductCommand));
                RaisePropertyChanged(nameof(SelectedProducts));
            }
        }


        /// <summary>
        /// 二级分类列表
        /// </summary>
        public ObservableCollection<PosProductCategoryDto> SecondLevelCategoryList
        {
            get { return _secondLevelCategoryList; }
            set
            {
                if (Equals(_secondLevelCategoryList, value))
                {
                    return;
                }

                _secondLevelCategoryList = value;
                RaisePropertyChanged(nameof(SearchCommand));
                RaisePropertyChanged(nameof(EnterCmd));
                RaisePropertyChanged(nameof(ShowChildCommand));
                RaisePropertyChanged(nameof(QueryAllProductCommand));
                RaisePropertyChanged(nameof(SecondLevelCategoryList));
            }
        }

        /// <summary>
        /// 选中的一级分类
        /// </summary>
        public PosProductCategoryDto SelectedCategory
        {
            get { return selectedCategory; }
            set
            {
                if (Equals(selectedCategory, value))
                {
                    return;
                }

                // Stores the value first, then reloads the list for that category, because
                // QueryProductByCategory reads SelectedCategory. When ClearSelected sets this to
                // null, QueryProductByCategory returns at once on the null argument, so no query
                // runs.
                SetProperty(ref selectedCategory, value);
                QueryProductByCategory(FirstCategoryLevel, value);

                RaisePropertyChanged(nameof(SearchCommand));
                RaisePropertyChanged(nameof(EnterCmd));
                RaisePropertyChanged(nameof(ShowChildCommand));
                RaisePropertyChanged(nameof(QueryAllProductCommand));
            }
        }

        /// <summary>
        /// 选中的二级分类
        /// </summary>
        public PosProductCategoryDto SelectSecondLevelCategory
        {
            get { return selectSecondLevelCategory; }
            set
            {
                if (Equals(selectSecondLevelCategory, value))
                {
                    return;
                }

                // Same order as the first-level setter. ShowCategory assigns this property to load
                // the first child category's products.
                SetProperty(ref selectSecondLevelCategory, value);
                QueryProductByCategory(SecondCategoryLevel, value);

                RaisePropertyChanged(nameof(SearchCommand));
                RaisePropertyChanged(nameof(EnterCmd));
                RaisePropertyChanged(nameof(ShowChildCommand));
                RaisePropertyChanged(nameof(QueryAllProductCommand));
            }
        }

        /// <summary>
        /// 商品数据列表
        /// </summary>
        public ObservableCollection<SelectProductModelDto> ProductDatas
        {
            get { return _productDatas; }
            set
            {
                if (Equals(_productDatas, value))
                {
                    return;
                }

                // Search, InitProduct and QueryProductByCategory replace the whole collection;
                // LoadMore appends to the current one in place.
                _productDatas = value;
                RaisePropertyChanged(nameof(LoadMoreCommand));
                RaisePropertyChanged(nameof(SearchCommand));
                RaisePropertyChanged(nameof(EnterCmd));
                RaisePropertyChanged(nameof(ShowChildCommand));
                RaisePropertyChanged(nameof(QueryAllProductCommand));
                RaisePropertyChanged(nameof(ProductDatas));
            }
        }

        /// <summary>
        /// 区域管理属性
        /// </summary>
        public IRegionManager TRegionManager => _regionManager;

        /// <summary>
        /// 初始化选择商品视图模型
        /// </summary>
        /// <param name="containerProvider">容器提供者</param>
        /// <param name="productCategoryService">商品分类服务</param>
        /// <param name="logger">日志服务</param>
        /// <param name="productService">商品服务</param>
        /// <param name="regionManager">区域管理</param>
        public SelectProductViewModel(IContainerProvider containerProvider, IProductCategoryService productCategoryService, ILogger logger, IProductService productService, IRegionManager regionManager)
        {
            _regionManager = regionManager;
            _containerProvider = containerProvider;
            _productCategoryService = productCategoryService;
            _productService = productService;
            _logger = logger;

            // The three button commands are created once here; the other command properties build
            // a new instance on each read.
            CancelCommand = new DelegateCommand(Cancel);
            OkCommand = new DelegateCommand(Ok);
            AllCheckedCommand = new DelegateCommand(AllChecked);

            // Every paged query in this class uses 20 rows per page.
            PageSize = 20;
        }

        /// <summary>
        /// 窗口加载完成后设置输入框焦点
        /// </summary>
        /// <param name="currentView"></param>
        public void Loaded(SelectProductView currentView)
        {
            // The reference is kept so the view's txt element can receive focus as soon as the
            // dialog loads.
            _currentView = currentView;
            _currentView.txt.Focus();
        }

        /// <summary>
        /// 回车搜索触发方法
        /// </summary>
        private void Enter()
        {
            // Enter and the search button share Search, so they behave the same.
            Search();
        }

        /// <summary>
        /// 执行商品搜索逻辑
        /// </summary>
        private void Search()
        {
            var searchText = SearchText;
            // Blank or whitespace-only text acts as a reset: it clears the category selection and
            // reloads the full list from its first page.
            if (string.IsNullOrWhiteSpace(searchText))
            {
                QueryAllProduct();
                return;
            }

            // A name search returns its whole result at once; the result is a List, because Find
            // and Remove are used on it below.
            var productDatas = _productService.QueryProductByName(searchText);
            // 过滤主规格商品
            if (IsFilterMasterProduct && !string.IsNullOrEmpty(MasterSpecId))
            {
                // MasterSpecId is parsed to a long and compared with SpecId. Only the first
                // product that matches is removed.
                var master = productDatas.Find(f => f.SpecId == MasterSpecId.ToLong());
                if (master != null)
                {
                    productDatas.Remove(master);
                }
            }

            // Rows whose Id is in the selection are marked checked. Other rows keep whatever
            // IsChecked value the service returned.
            if (SelectedProducts.Any())
            {
                // 使用HashSet优化查询效率
                var selectedIds = new HashSet<long>(SelectedProducts.Select(p => p.Id));
                foreach (var p in productDatas)
                {
                    if (selectedIds.Contains(p.Id))
                    {
                        p.IsChecked = true;
                    }
                }
            }

            // With IsQueryAllProduct false and _queryCategory null, LoadMore does nothing, because
            // the full result is already on screen. The category selection and its check marks are
            // left as they are.
            IsQueryAllProduct = false;
            _queryCategory = null;
            ProductDatas = new ObservableCollection<SelectProductModelDto>(productDatas);
            // The same GCUtil.BigDataGC call follows every place where a new product list is
            // swapped in.
            GCUtil.BigDataGC();
        }

        /// <summary>
        /// 显示二级分类
        /// </summary>
        /// <param name="obj">一级分类对象</param>
        public void DisplaySecondCategory(object obj)
        {
            // Check marks on both category levels are cleared before the click is handled,
            // whichever branch then runs.
            if (obj == null) return;
            ResetCheckedState(ProductCategoryList);
            ResetCheckedState(SecondLevelCategoryList);

            // An object that is not a PosProductCategoryDto becomes null. The collapse loop below
            // still runs, but no category is then expanded.
            var currentCategory = obj as PosProductCategoryDto;

            // 再次点击已展开的分类时，收起并按该分类查询
            if (currentCategory != null && currentCategory.IsDisplayChild)
            {
                currentCategory.IsDisplayChild = false;
                // A second click goes straight to QueryProductByCategory at the category's own
                // PcLevel, so the SelectedCategory and SelectSecondLevelCategory setters are
                // bypassed.
                QueryProductByCategory(currentCategory.PcLevel.ToInt(), currentCategory);
                return;
            }

            // 选中新分类
            if (ProductCategoryList != null)
            {
                // Collapses every first-level category first, so at most one is expanded at a
                // time.
                foreach (var item in ProductCategoryList)
                {
                    item.IsDisplayChild = false;
                }
            }

            if (currentCategory != null)
            {
                currentCategory.IsDisplayChild = true;
                // ShowCategory picks the first child category, whose setter loads that child's
                // products. A category with no children is only marked expanded, and the product
                // list stays as it was.
                ShowCategory(currentCategory);
            }
        }

        /// <summary>
        /// 加载更多商品数据
        /// </summary>
        private void LoadMore()
        {
            // Returns early when paging has ended, a load is running, or no paged source is
            // active. The unlocked read of _isLoading is a quick exit; the lock below checks it
            // again before claiming the load.
            if (!HasMoreItems || _isLoading || (!IsQueryAllProduct && _queryCategory == null)) return;

            // Only the flag is set under the lock. The service call runs outside it, and
            // _isLoading keeps a second caller out until finally clears it.
            lock (_lock)
            {
                if (_isLoading) return;
                _isLoading = true;
            }

            try
            {
                // LoadMore pages the unfiltered list with _queryType and _weightWay while the full
                // list is shown, and the chosen category after a category query; a name search
                // shows its whole result at once and loads no more.
                var totalCount = 0;
                var products = IsQueryAllProduct
                    ? _productService.GetProductInfosByPaging(out totalCount, PageSize, PageIndex, _queryType, _weightWay, IsFilterMasterProduct, MasterSpecId)
                    : _productService.QueryProductByCategory(out totalCount, PageSize, PageIndex, _queryCategory.Item1, _queryCategory.Item2);

                // totalCount is only written to the log. Paging stops only when a fetch comes back
                // empty.
                _logger.Info($@"选择商品加载更多数据，PageIndex={PageIndex}，PageSize={PageSize}，totalCount={totalCount}");

                if (products == null || !products.Any())
                {
                    // PageIndex is not advanced on an empty page. For example, with 45 products
                    // and PageSize 20, pages 1 to 3 return 20, 20 and 5 rows; page 4 comes back
                    // empty and sets HasMoreItems to false.
                    HasMoreItems = false;
                    return;
                }

                HasMoreItems = true;
                foreach (var p in products)
                {
                    // Rows are appended one at a time to the bound collection, so the view grows
                    // without being rebuilt. Their check marks are not synced with
                    // SelectedProducts here.
                    ProductDatas.Add(p);
                }

                // Moving to the next page only after a successful append means a failed or empty
                // fetch asks for the same page next time.
                PageIndex++;
            }
            catch (Exception ex)
            {
                // The error is logged at Info level and HasMoreItems stays true, so a later scroll
                // retries the same PageIndex.
                _logger.Info($"加载失败: {ex.Message}");
                HasMoreItems = true;
            }
            finally
            {
                // Runs on every exit, including the early return for an empty page, so paging is
                // never left locked.
                lock (_lock)
                {
                    _isLoading = false;
                }
            }
        }

        /// <summary>
        /// 全选/取消全选商品
        /// </summary>
        private void AllChecked()
        {
            // The set of selected Ids is taken once, before any additions, and is used only to
            // skip products that are already selected.
            if (ProductDatas == null || SelectedProducts == null) return;

            // 使用HashSet优化查询效率（只用于同一集合的查询）
            var selectedIds = new HashSet<long>(SelectedProducts.Select(p => p.Id));

            // Acts on the current value of IsAllChecked: true selects every row on screen, false
            // deselects them.
            if (IsAllChecked)
            {
                // 全选场景
                foreach (var item in ProductDatas)
                {
                    item.IsChecked = true;
                    if (!selectedIds.Contains(item.Id))
                    {
                        // SafeAdd sets IsChecked back to false once a cap is reached. For example,
                        // with MaxSelectCount "3", an empty selection and 20 rows, the first 3 are
                        // added and the other 17 are unchecked, each with a toast.
                        SafeAdd(item);
                    }
                }
            }
            else
            {
                // 取消全选（倒序移除）
                var displayIds = new HashSet<long>(ProductDatas.Select(p => p.Id));
                // Only selected products that are on screen now are removed; selections made in
                // other categories or searches stay. Going backwards keeps the indices valid while
                // RemoveAt shifts later items.
                for (int i = SelectedProducts.Count - 1; i >= 0; i--)
                {
                    if (displayIds.Contains(SelectedProducts[i].Id))
                    {
                        SelectedProducts.RemoveAt(i);
                    }
                }

                foreach (var item in ProductDatas)
                {
                    item.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// 确定按钮业务逻辑
        /// </summary>
        private void Ok()
        {
            // 先基本数量检查（MaxProductCount=500）
            if (SelectedProducts.Count > MaxProductCount)
            {
                Toast.Show("选择的商品不能超过500个", MessageBoxImage.None);
                return;
            }

            // 再根据业务规则检查（已选数量 > 最大数量）
            if (!string.IsNullOrEmpty(MaxSelectCount) && SelectedProducts.Count > MaxSelectCount.ToInt())
            {
                Toast.Show($"选择的商品不能超过{MaxSelectCount}个", MessageBoxImage.None);
                return;
            }
            // Mapster converts the observable selection to a List<SelectProductModelDto>, and the
            // caller reads it from the dialog parameters under the key result.
            var result = SelectedProducts.Adapt<List<SelectProductModelDto>>();

            IDialogParameters dialogParameters = new DialogParameters();
            dialogParameters.Add("result", result);
            var dialogResult = new DialogResult(ButtonResult.OK, dialogParameters);
            // The null-conditional invoke does nothing if no handler is attached.
            RequestClose?.Invoke(dialogResult);
        }

        /// <summary>
        /// 取消按钮触发方法
        /// </summary>
        private void Cancel()
        {
            // Cancel returns no parameters, so the caller gets no result list.
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        /// <summary>
        /// 弹窗标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                {
                    return;
                }

                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// 请求关闭弹窗事件
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// 判断弹窗是否可关闭
        /// </summary>
        /// <returns></returns>
        public bool CanCloseDialog()
        {
            // The dialog may always close; Ok does its limit checks before raising RequestClose.
            return true;
        }

        /// <summary>
        /// 弹窗关闭回调
        /// </summary>
        public void OnDialogClosed()
        {
            // OnDialogOpened only ever sets these two flags to true, so they are reset here;
            // otherwise a reused instance would start its next opening with them still on.
            IsShowMaxSelectCount = false;
            IsFilterMasterProduct = false;
            GCUtil.ManualGC();
        }

        /// <summary>
        /// 弹窗打开回调（参数解析、数据初始化）
        /// </summary>
        /// <param name="parameters"></param>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            // 解析参数
            var masterType = parameters?.GetValue<string>("MasterProductType");

            // Any MasterProductType turns on the max-count box. The same value goes to _queryType
            // below, even when it is null.
            if (!string.IsNullOrEmpty(masterType))
            {
                IsShowMaxSelectCount = true;
            }
            _queryType = masterType;
            // 过滤主规格商品
            var masterSpecId = parameters?.GetValue<string>("MasterSpecId");
            // Filtering needs both a master spec id and a master type; a spec id on its own is
            // ignored.
            if (!string.IsNullOrEmpty(masterSpecId) && !string.IsNullOrEmpty(masterType))
            {
                IsFilterMasterProduct = true;
                MasterSpecId = masterSpecId;
            }

            _weightWay = parameters?.GetValue<string>("weightWay");

            // 初始化分类和商品
            InitCategroy();
            InitProduct();

            // 加载已选商品
            var selectedProducts = parameters.GetValue<List<long>>("SpecIds");
            // Only the first 500 SpecIds are looked up. The products found are added directly, so
            // MaxSelectCount is not applied until Ok.
            if (selectedProducts != null && selectedProducts.Any())
            {
                var selectedSafeList = selectedProducts.Take(MaxProductCount).ToList();
                var result= _productService.QueryProductByIds(selectedSafeList);

                SelectedProducts.AddRange(result);
            }

            // Set after the preselected products are added, so it only limits later additions made
            // through SafeAdd.
            MaxSelectCount = parameters.GetValue<string>("MaxSelectCount");

            // Runs after both the first page and the selection are in place, so preselected rows
            // on that page show as checked.
            ResetCheckProduct();
            IsQueryAllProduct = true;
        }

        /// <summary>
        /// 初始化商品列表
        /// </summary>
        private void InitProduct()
        {
            // Restarts paging so the first page is fetched; _queryCategory is cleared so LoadMore
            // does not fall back to an old category.
            ResetPagination();
            _queryCategory = null;
            var products = _productService.GetProductInfosByPaging(out var _, PageSize, PageIndex, _queryType, _weightWay, IsFilterMasterProduct, MasterSpecId);
            ProductDatas = new ObservableCollection<SelectProductModelDto>(products);
            GCUtil.BigDataGC();
            // After page 1 is loaded, PageIndex points at page 2 for the first LoadMore.
            PageIndex++;
        }

        /// <summary>
        /// 单选选中商品
        /// </summary>
        /// <param name="obj"></param>
        public void CheckSingleProduct(object obj)
        {
            var item = obj as SelectProductModelDto;
            // The item's current IsChecked decides whether it is added or removed. SafeAdd can set
            // it back to false when a cap is reached.
            if (item.IsChecked)
            {
                SafeAdd(item);
            }
            else
            {
                RemoveProducts(item);
            }
        }

        /// <summary>
        /// 滚动选中商品
        /// </summary>
        /// <param name="obj"></param>
        private void CheckRollProduct(object obj)
        {
            var item = obj as SelectProductModelDto;
            if (item == null) return;
            // Flips the check mark itself and then follows the same add or remove path as
            // CheckSingleProduct.
            item.IsChecked = !item.IsChecked;
            if (item.IsChecked)
            {
                SafeAdd(item);
            }
            else
            {
                RemoveProducts(item);
            }
        }

        /// <summary>
        /// 安全添加商品（不抛异常）
        /// </summary>
        private void SafeAdd(SelectProductModelDto dto)
        {
            // 1. 超过全局上限，直接取消选中
            if (SelectedProducts.Count >= MaxProductCount)
            {
                dto.IsChecked = false;
                return;
            }

            // 2. 业务数量上限
            if (!string.IsNullOrEmpty(MaxSelectCount) &&
                SelectedProducts.Count >= MaxSelectCount.ToInt())
            {
                dto.IsChecked = false;
                Toast.Show($"选择的商品不能超过{MaxSelectCount}个", MessageBoxImage.None);
                return;
            }

            // No duplicate check is made here; AllChecked skips Ids that are already selected
            // before calling this.
            SelectedProducts.Add(dto);
        }

        /// <summary>
        /// 移除已选商品
        /// </summary>
        /// <param name="model"></param>
        private void RemoveProducts(SelectProductModelDto model)
        {
            // Matches by Id rather than by reference, because the row on screen and the selected
            // entry can be different objects, such as those loaded by QueryProductByIds. Only the
            // first match is removed.
            var remove = SelectedProducts?.ToList()?.Find(r => r.Id == model.Id);
            if (remove != null)
            {
                SelectedProducts.Remove(remove);
            }
        }

        /// <summary>
        /// 初始化商品分类
        /// </summary>
        public void InitCategroy()
        {
            // The first entry of the sorted list is dropped before anything else. The rest, at
            // every level, stays in _allCategoryList for ShowCategory.
            _allCategoryList = _productCategoryService.GetAllSortedCategoryItems();
            _allCategoryList.RemoveAt(0);

            // Only level-1 categories fill the top list; their children are found later by
            // ParentId.
            var pcLevels = _allCategoryList.FindAll(f => f.PcLevel == 1);
            ProductCategoryList = new ObservableCollection<PosProductCategoryDto>(pcLevels);
        }

        /// <summary>
        /// 显示当前分类的子分类
        /// </summary>
        /// <param name="model"></param>
        private void ShowCategory(PosProductCategoryDto model)
        {
            // Children are matched by comparing ParentId as text with the parent's string Id. The
            // result is also stored in ChildNodes, even when it is empty.
            var result = _allCategoryList.FindAll(f => f.PcLevel == SecondCategoryLevel && f.ParentId.ToString() == model.Id);
            model.ChildNodes = result;
            if (result.Any())
            {
                // 设置二级分类列表并默认选中第一项
                SecondLevelCategoryList = new ObservableCollection<PosProductCategoryDto>(result);
                // The first child is checked and then selected. Assigning it through the property
                // runs the level-2 query, unless that same object is already selected, in which
                // case the setter returns early.
                SecondLevelCategoryList.FirstOrDefault().IsChecked = true;
                SelectSecondLevelCategory = SecondLevelCategoryList.FirstOrDefault();
            }
        }

        /// <summary>
        /// 一级分类点击事件：查询所有商品
        /// </summary>
        private void QueryAllProduct()
        {
            // Clears the check marks and select-all box first. Both ClearSelected calls set their
            // property to null, which reaches QueryProductByCategory with null and returns, so no
            // category query runs before InitProduct.
            UpdateCategoryIsChecked();
            ClearSelected(FirstCategoryLevel);
            ClearSelected(SecondCategoryLevel);
            InitProduct();
            ResetCheckProduct();
            // Set last, after the new list is loaded, to switch LoadMore back to the full list.
            IsQueryAllProduct = true;
        }

        /// <summary>
        /// 根据分类查询商品
        /// </summary>
        /// <param name="level">分类级别（1一级/2二级）</param>
        /// <param name="productCategoryDto">分类实体</param>
        public void QueryProductByCategory(int level, PosProductCategoryDto productCategoryDto)
        {
            // 防御空值
            if (productCategoryDto == null)
            {
                return;
            }

            // Switches LoadMore to page through this category instead of the full list.
            IsQueryAllProduct = false;
            // Paging restarts at page 1 of this category and is left at page 2, so LoadMore
            // fetches the category's next page.
            ResetPagination();
            // The category's string Id is parsed to a long and kept with its level for LoadMore.
            _queryCategory = Tuple.Create(level, productCategoryDto.Id.ToLong());

            var products = _productService.QueryProductByCategory(out var totalCount, PageSize, PageIndex, level, productCategoryDto.Id.ToLong());
            ProductDatas = new ObservableCollection<SelectProductModelDto>(products);
            GCUtil.BigDataGC();
            PageIndex++;

            // This branch checks SelectedCategory rather than the argument. Through the setter
            // they are the same object, because SetProperty runs before this method is called.
            if (level == FirstCategoryLevel)
            {
                if (SelectedCategory != null)
                {
                    _logger.Info($"一级分类查询【{SelectedCategory.PcName}】【{SelectedCategory.Id}】");

                    ResetCheckProduct();
                    UpdateCategoryIsChecked();
                    SelectedCategory.IsChecked = true;
                    // Clearing the second-level selection sets that property to null, which
                    // re-enters this method with null and returns at once.
                    ClearSelected(SecondCategoryLevel);
                }
            }

            if (level == SecondCategoryLevel)
            {
                if (SelectSecondLevelCategory != null)
                {
                    _logger.Info($"二级分类查询【{SelectSecondLevelCategory.PcName}】【{SelectSecondLevelCategory.Id}】");

                    // The second-level branch also requires child categories in
                    // SecondLevelCategoryList, then clears the first-level selection the same way.
                    if (SecondLevelCategoryList.Any())
                    {
                        ResetCheckProduct();
                        UpdateCategoryIsChecked();
                        SelectSecondLevelCategory.IsChecked = true;
                        ClearSelected(FirstCategoryLevel);
                    }
                }
            }
        }

        /// <summary>
        /// 清空已选分类
        /// </summary>
        /// <param name="level">分类级别（1一级/2二级）</param>
        private void ClearSelected(int level)
        {
            // Each level is unchecked before its property is set to null. The null assignment
            // re-enters QueryProductByCategory, which returns at once, so the current list is
            // kept.
            if (level == FirstCategoryLevel)
            {
                if (SelectedCategory != null)
                {
                    SelectedCategory.IsChecked = false;
                    SelectedCategory = null;
                }
            }
            if (level == SecondCategoryLevel)
            {
                if (SelectSecondLevelCategory != null)
                {
                    SelectSecondLevelCategory.IsChecked = false;
                    SelectSecondLevelCategory = null;
                }
            }
        }

        /// <summary>
        /// 重置商品选中状态（同步已选商品）
        /// </summary>
        public void ResetCheckProduct()
        {
            // With an empty selection or an empty list there is nothing to mark.
            if (SelectedProducts == null || !SelectedProducts.Any())
            {
                return;
            }

            if (ProductDatas == null || !ProductDatas.Any())
            {
                return;
            }

            foreach (var product in ProductDatas)
            {
                // Only ever sets IsChecked to true. Rows that are not in the selection keep their
                // current value, and each row is matched by scanning SelectedProducts for its Id.
                if (SelectedProducts.Any(o => o.Id == product.Id))
                {
                    product.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// 更新所有分类的选中状态（重置全选/单选状态）
        /// </summary>
        private void UpdateCategoryIsChecked()
        {
            // Also clears the select-all box, so a new list does not start out looking fully
            // selected.
            IsAllChecked = false;

            ResetCheckedState(ProductCategoryList);
            ResetCheckedState(SecondLevelCategoryList);
        }

        /// <summary>
        /// 重置分类集合的选中状态
        /// </summary>
        /// <param name="categories">分类集合</param>
        private void ResetCheckedState(IEnumerable<PosProductCategoryDto> categories)
        {
            // A null collection is skipped, as are null items through ?.; only items that are
            // checked now are written.
            if (categories == null) return;

            foreach (var item in categories)
            {
                if (item?.IsChecked == true)
                {
                    item.IsChecked = false;
                }
            }
        }
    }
}
