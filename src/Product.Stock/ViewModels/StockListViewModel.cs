/*
 * Backs a paged, filterable stock list and keeps it in sync with barcode scans and pushed
 * inventory updates. Changing the category, good type, search text or sort calls QueryFirst, which
 * cancels any pending query, waits 100 ms, then loads page 0 on the UI thread through QueryDb;
 * NextPage appends later pages of 20 rows into the same StockDtos collection. A selected row is
 * handed to SingleMainMV for display unless the _isIotSend flag is set. OnNavigatedTo subscribes
 * to scans, fills the combo boxes and calls Reset; OnNavigatedFrom removes the scan subscription.
 * Pushed inventory data either patches loaded rows in place or triggers a fresh query.
 */
using NLog;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Core.Interfaces.Stock;
using Product.Infrastructure.Enums;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Utils;
using Product.Model;
using Product.Model.Response;
using Product.Model.Stock;
using Product.Stock.ViewModels.Single;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Dtos.Product;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Product.Controls.Controls;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace Product.Stock.ViewModels
{
    public class StockListViewModel : ProductBaseViewModel, INavigationAware
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IProductStockService _productStockService;
        private readonly IProductCategoryService _productCategoryService;
        private readonly IContainerProvider _containerProvider;
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly INavRegionManager _navRegionManager;
        private readonly IProductStockList _productStockList;
        private readonly IProductAdd _productAddService;

        /// <summary>
        /// Rows requested per page by QueryDb; also used in the last-page test.
        /// </summary>
        private const int P_Size = 20;
        /// <summary>
        /// Set only while OnNavigatedTo prepares the view; QueryDb and NextPage do nothing while it
        /// is true.
        /// </summary>
        private bool isloading = false;

        /// <summary>
        /// Sort column sent to the search: 0 means unsorted, 1 sorts by stock quantity, 2 by
        /// purchase price; set by SortMethod and cleared by Reset.
        /// </summary>
        private int sortName = 0;

        /// <summary>
        /// Set by QueryDb once the loaded rows reach the reported total, which stops NextPage from
        /// asking for more.
        /// </summary>
        private bool isLastPage = false;
        /// <summary>
        /// Set around the synchronous QueryDb call in NextPage so a second NextPage call during
        /// loading returns at once.
        /// </summary>
        private bool isQuarying = false;
        /// <summary>
        /// Zero-based page index; QueryFirst and Reset set it back to 0 and NextPage increments it
        /// before each load.
        /// </summary>
        private int page = 0;
        /// <summary>
        /// Each QueryFirst cancels the previous source and creates a new one, so only the latest
        /// query reaches the dispatcher.
        /// </summary>
        private CancellationTokenSource _cts = new();

        private Action<SelectProductModelDto> _fastAction;
        /// <summary>
        /// Passed to the fast-add view as its "Action" parameter; OnNavigatedTo sets it to
        /// FastCallBack, and it is null until then.
        /// </summary>
        private Action<SelectProductModelDto> FastAction
        {
            get => _fastAction;
            set
            {
                if (Equals(_fastAction, value))
                {
                    return;
                }

                _fastAction = value;
                OnPropertyChanged(nameof(FastAction));
            }
        }

        /// <summary>
        /// Chooses which purchase price fills each row's Price text: true uses the last price,
        /// false the average; Reset sets it from the cached sale price mode.
        /// </summary>
        public bool isLastPrice = false;
        /// <summary>
        /// iot库存数据推送标记
        /// </summary>
        private bool _isIotSend;

        private TextBoxBase _searchTextBox;
        /// <summary>
        /// Stored by TxtSearchMethod from the view; OnScanBarCode reads its focus to ignore scans
        /// while the user types in it.
        /// </summary>
        private TextBoxBase SearchTextBox
        {
            get => _searchTextBox;
            set
            {
                if (Equals(_searchTextBox, value))
                {
                    return;
                }

                _searchTextBox = value;
                OnPropertyChanged(nameof(SearchTextBox));
            }
        }

        private ComboxItemModel _selectedCategory;
        /// <summary>
        /// 类型选择
        /// </summary>
        public ComboxItemModel SelectedCategory
        {
            get => _selectedCategory;
            set
            {
                if (Equals(_selectedCategory, value))
                {
                    return;
                }
                // Any real change starts a new debounced query from page 0.
                SetProperty(ref _selectedCategory, value);
                QueryFirst();
            }
        }
        private List<ComboxItemModel> _categorys;
        /// <summary>
        /// 类型列表
        /// </summary>
        public List<ComboxItemModel> Categorys
        {
            get => _categorys;
            set
            {
                if (Equals(_categorys, value))
                {
                    return;
                }

                SetProperty(ref _categorys, value);
            }
        }

        private ComboxItemModel _selectedGoodType;
        /// <summary>
        /// 商品类型选择
        /// </summary>
        public ComboxItemModel SelectedGoodType
        {
            get => _selectedGoodType;
            set
            {
                if (Equals(_selectedGoodType, value))
                {
                    return;
                }
                SetProperty(ref _selectedGoodType, value);
                QueryFirst();
            }
        }

        private List<ComboxItemModel> _goodTypes;
        /// <summary>
        /// 商品类型列表
        /// </summary>
        public List<ComboxItemModel> GoodTypes
        {
            get => _goodTypes;
            set
            {
                if (Equals(_goodTypes, value))
                {
                    return;
                }

                SetProperty(ref _goodTypes, value);
            }
        }
        private string _searchText;
        /// <summary>
        /// 搜索文本
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (string.Equals(_searchText, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _searchText, value);
                // Each keystroke calls QueryFirst, but cancellation means only the last change
                // within 100 ms actually queries.
                QueryFirst();
            }
        }
        private StockListInfo _stockSelectedItem;
        public StockListInfo StockSelectedItem
        {
            get { return _stockSelectedItem; }
            set
            {
                if (Equals(_stockSelectedItem, value))
                {
                    return;
                }

                // While an IoT update has flagged unchanged values, the selection is stored
                // without reloading SingleMainMV; value can be null here when the selection is
                // cleared.
                SetProperty(ref _stockSelectedItem, value);
                if (!_isIotSend)
                {
                    SingleMainMV.InitProduct(value, this.isLastPrice);
                }
            }
        }

        private ObservableCollection<StockListInfo> _stockDtos;
        public ObservableCollection<StockListInfo> StockDtos
        {
            get { return _stockDtos; }
            set
            {
                if (Equals(_stockDtos, value))
                {
                    return;
                }
                SetProperty(ref _stockDtos, value);
            }
        }

        private string _priceTitleName;
        public string PriceTitleName
        {
            get { return _priceTitleName; }
            set
            {
                if (string.Equals(_priceTitleName, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _priceTitleName, value);
            }
        }

        /// <summary>
        /// Sort direction of the stock quantity column; SortMethod reads it as the view has set it
        /// and clears it when the other column is sorted.
        /// </summary>
        private SortDirection _invNum;
        public SortDirection InvNum
        {
            get { return _invNum; }
            set
            {
                if (_invNum == value)
                {
                    return;
                }

                SetProperty(ref _invNum, value);
            }
        }

        /// <summary>
        /// Sort direction of the purchase price column, handled the same way as InvNum.
        /// </summary>
        private SortDirection _purPrice;
        public SortDirection PurPrice
        {
            get { return _purPrice; }
            set
            {
                if (_purPrice == value)
                {
                    return;
                }

                SetProperty(ref _purPrice, value);
            }
        }

        private DelegateCommand _addStockMockCommand;
        public DelegateCommand AddStockMockCommand
        {
            get => _addStockMockCommand;
            set
            {
                if (Equals(_addStockMockCommand, value))
                {
                    return;
                }

                _addStockMockCommand = value;
                OnPropertyChanged(nameof(AddStockMockCommand));
            }
        }

        private ICommand _resetComboxSelectionCommand;
        /// <summary>
        /// 重置下拉框选择，并重新更新搜索条件，查询数据
        /// </summary>
        public ICommand ResetComboxSelectionCommand
        {
            get => _resetComboxSelectionCommand;
            set
            {
                if (Equals(_resetComboxSelectionCommand, value))
                {
                    return;
                }

                _resetComboxSelectionCommand = value;
                OnPropertyChanged(nameof(ResetComboxSelectionCommand));
            }
        }

        private DelegateCommand<object> _stockWarnCommand;
        /// <summary>
        /// 预警
        /// </summary>
        public DelegateCommand<object> StockWarnCommand
        {
            get => _stockWarnCommand;
            set
            {
                if (Equals(_stockWarnCommand, value))
                {
                    return;
                }

                _stockWarnCommand = value;
                OnPropertyChanged(nameof(StockWarnCommand));
            }
        }

        private DelegateCommand<object> _detailCommand;
        /// <summary>
        /// 商品详情
        /// </summary>
        public DelegateCommand<object> DetailCommand
        {
            get => _detailCommand;
            set
            {
                if (Equals(_detailCommand, value))
                {
                    return;
                }

                _detailCommand = value;
                OnPropertyChanged(nameof(DetailCommand));
            }
        }

        /// <summary>
        /// 排序
        /// </summary>
        private ICommand _sortCommand;
        public ICommand SortCommand
        {
            get => _sortCommand;
            private set
            {
                if (Equals(_sortCommand, value))
                {
                    return;
                }

                _sortCommand = value;
                OnPropertyChanged(nameof(SortCommand));
            }
        }

        private ICommand _clearTextCommand;
        /// <summary>
        /// 清除搜索文本
        /// </summary>
        public ICommand ClearTextCommand
        {
            get => _clearTextCommand;
            private set
            {
                if (Equals(_clearTextCommand, value))
                {
                    return;
                }

                _clearTextCommand = value;
                OnPropertyChanged(nameof(ClearTextCommand));
            }
        }

        private ICommand _txtSearchLoadedCommand;
        public ICommand TxtSearchLoadedCommand
        {
            get => _txtSearchLoadedCommand;
            private set
            {
                if (Equals(_txtSearchLoadedCommand, value))
                {
                    return;
                }

                _txtSearchLoadedCommand = value;
                OnPropertyChanged(nameof(TxtSearchLoadedCommand));
            }
        }

        public IRegionManager TRegionManager => _regionManager;
        private Product.Stock.ViewModels.Single.SingleMainViewModel _singleMainMV;
        public Product.Stock.ViewModels.Single.SingleMainViewModel SingleMainMV
        {
            get => _singleMainMV;
            set
            {
                if (Equals(_singleMainMV, value))
                {
                    return;
                }

                _singleMainMV = value;
                OnPropertyChanged(nameof(SingleMainMV));
            }
        }

        /// <summary>
        /// The two subscriptions made here stay for the view model's lifetime, unlike the scan
        /// subscription, which follows navigation. GoodTypes is filled here so FillCombox and Reset
        /// can pick its first entry.
        /// </summary>
        public StockListViewModel(
            IProductStockService productStockService, IContainerProvider containerProvider, IRegionManager regionManager,
            IEventAggregator eventAggregator, INavRegionManager navRegionManager, IProductStockList productStockList,
            IProductAdd productAddService, IProductCategoryService productCategoryService)
        {
            _productAddService = productAddService;
            _productStockService = productStockService;
            _containerProvider = containerProvider;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _navRegionManager = navRegionManager;
            _productStockList = productStockList;
            _productCategoryService = productCategoryService;

            AddStockMockCommand = new DelegateCommand(AddStockMockMethod);
            ResetComboxSelectionCommand = new DelegateCommand<SelectProductModelDto>(Reset);
            StockWarnCommand = new DelegateCommand<object>(StockWarn);
            DetailCommand = new DelegateCommand<object>(Detail);
            SortCommand = new DelegateCommand<string>(SortMethod);
            ClearTextCommand = new DelegateCommand(ClearTextMethod);
            TxtSearchLoadedCommand = new DelegateCommand<object>(TxtSearchMethod);

            _eventAggregator.GetEvent<InventoryListRefresh>().Subscribe(OnInventoryListRefresh);
            _eventAggregator.GetEvent<UpdataInventoryInfoEvent>().Subscribe(OnUpdataInventoryInfo);
            FillGoodTypes();
        }

        /// <summary>
        /// Receives the search box from the view so OnScanBarCode can test whether it has focus;
        /// other arguments are ignored.
        /// </summary>
        private void TxtSearchMethod(object obj)
        {
            if (obj is TextBoxBase textBox)
            {
                SearchTextBox = textBox;
            }
        }

        /// <summary>
        /// 更新iot数据
        /// </summary>
        /// <param name="infoReqs"></param>
        private void OnUpdataInventoryInfo(object infoReqs)
        {
            // Handles pushed stock data only when both the pushed list and the loaded rows are
            // non-empty. selectedItem is what SingleMainMV is showing, and selectedItemIoT is its
            // pushed entry, if any.
            if (infoReqs is List<InventoryInfoReq> list)
            {
                if (!list.IsNullOrEmpty() && !StockDtos.IsNullOrEmpty())
                {
                    var selectedItem = SingleMainMV?.Current;
                    var lstSpecId = list.Select(x => x.ProductSpecId);
                    // Counts loaded rows whose SpecId is among the pushed ids. Example: 3 pushed
                    // ids with 3 matching rows takes the in-place path; if one pushed id is not
                    // loaded, 2 does not equal 3 and the list is requeried instead.
                    int totalIoT = StockDtos.Where(x => lstSpecId.Contains(x.SpecId)).Count();
                    InventoryInfoReq selectedItemIoT = null;
                    if (selectedItem != null)
                    {
                        selectedItemIoT = list.Where(x => x.ProductSpecId == selectedItem.SpecId).FirstOrDefault();
                    }
                    if (totalIoT == lstSpecId.Count())
                    {
                        foreach (var info in list)
                        {
                            var t = StockDtos.Where(x => info.ProductSpecId == x.SpecId).FirstOrDefault();
                            // Each pushed entry updates its row's prices and quantity, then
                            // rebuilds the Price text, e.g. 2.5 becomes "2.5000", and the quantity
                            // text, e.g. 12.5000 becomes "12.5".
                            t.AvgPurchasePrice = info.AvgPurchasePrice.ToDecimal();
                            t.LastPurchasePrice = info.LastPurchasePrice.ToDecimal();
                            t.Price = isLastPrice ? t.LastPurchasePrice.ToString("0.0000") : t.AvgPurchasePrice.ToString("0.0000");
                            t.invQuantity = info.InvQuantity.ToDecimal().ToString("0.###");
                            // The dto kept in Tag is updated too, because StockWarn and Detail
                            // serialize Tag rather than the row fields.
                            if (t.Tag is ProductStockExtendDto extend)
                            {
                                extend.AvgPurchasePrice = t.AvgPurchasePrice;
                                extend.LastPurchasePrice = t.LastPurchasePrice;
                                extend.invQuantity = t.invQuantity.ToDecimal();
                                t.Tag = extend;
                            }
                        }

                        // If the shown product's quantity and both prices match the pushed values,
                        // the selection is left alone; otherwise it is cleared so the stale values
                        // are no longer shown.
                        if (selectedItem != null && selectedItemIoT != null)
                        {
                            if (selectedItem.invQuantity.ToDecimal() == selectedItemIoT.InvQuantity.ToDecimal()
                                && selectedItem.AvgPurchasePrice.ToDecimal() == selectedItemIoT.AvgPurchasePrice.ToDecimal()
                                && selectedItem.LastPurchasePrice.ToDecimal() == selectedItemIoT.LastPurchasePrice.ToDecimal())
                            {
                                return;
                            }
                            StockSelectedItem = null;
                        }
                        return;
                    }
                    else
                    {
                        // Before requerying, the flag records whether the shown product is
                        // unchanged; while it is true, selection changes during the reload don't
                        // reinitialize SingleMainMV, and QueryDb clears it afterwards.
                        if (selectedItem != null && selectedItemIoT != null)
                        {
                            if (selectedItem.invQuantity.ToDecimal() == selectedItemIoT.InvQuantity.ToDecimal()
                                && selectedItem.AvgPurchasePrice.ToDecimal() == selectedItemIoT.AvgPurchasePrice.ToDecimal()
                                && selectedItem.LastPurchasePrice.ToDecimal() == selectedItemIoT.LastPurchasePrice.ToDecimal())
                            {
                                _isIotSend = true;
                            }                            
                            else
                            {
                                _isIotSend = false;
                            }
                        }
                    }
                    QueryFirst();
                }
            }
        }

        /// <summary>
        /// Looks up the scanned code with a page size of 5 and uses only the first match. A match
        /// already loaded is refreshed in place; one not loaded is shown in SingleMainMV with the
        /// list selection cleared.
        /// </summary>
        private void ScanBarCode_AddProduct(string str)
        {
            var param = new StockMainSearchParam();
            param.SearchText = str;
            var tuple = _productStockList.SearchProductStocksPaging(5, 0, param);
            if (tuple.Item1.IsNotNullAndEmpty())
            {
                var info = Convert2StockListInfo(tuple.Item1[0]);
                var temp = StockDtos.Where(x => x.SpecId == info.SpecId).FirstOrDefault();
                if (temp != null)
                {
                    temp.AvgPurchasePrice = info.AvgPurchasePrice;
                    temp.LastPurchasePrice = info.LastPurchasePrice;
                    temp.Price = info.Price;
                    temp.invQuantity = info.invQuantity;
                    // Re-selecting the same row would hit the setter's equality check and return
                    // early, so SingleMainMV is reinitialized directly.
                    if (StockSelectedItem != null && StockSelectedItem.SpecId == temp.SpecId)
                    {
                        SingleMainMV.InitProduct(temp, isLastPrice);
                    }
                    else
                    {
                        StockSelectedItem = temp;
                    }
                }
                else
                {
                    StockSelectedItem = null;
                    SingleMainMV.InitProduct(info, isLastPrice);
                }
            }
        }

        /// <summary>
        /// 订阅的扫码条码事件
        /// </summary>
        /// <param name="obj"></param>
        private void OnScanBarCode(string obj)
        {
            // Order matters: a barcode that already exists is always shown as stock, and fast
            // recording is tried only for unknown codes exactly 13 characters long.
            try
            {
                if (SearchTextBox?.IsFocused == true)
                {
                    return;
                }

                if (string.IsNullOrEmpty(obj))
                {
                    return;
                }
                if (_productAddService.ExistBarCode(obj))
                {
                    ScanBarCode_AddProduct(obj);
                    return;
                }
                if (ProductSetting.IsFastRecord)
                {
                    if (obj.Length != 13)
                    {
                        return;
                    }
                    AddProduct(obj);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("搜索商品列表", ex);
            }
            // Reached only when no early return fires, that is after an exception, after
            // AddProduct, or when fast recording is off.
            _logger.Info($"商品盘点收到条码：{obj}");
        }

        /// <summary>
        /// 扫码快速添加商品
        /// </summary>
        /// <param name="barCode"></param>
        public void AddProduct(string barCode)
        {
            // FastAction goes with the barcode so the fast-add view can call FastCallBack, which
            // resets the list and selects the new product.
            var parameters = new NavigationParameters
            {
              { Consts.ProductBarCode, barCode },
              {"Action", FastAction }
            };
            _navRegionManager.NavProductRegion("MaskHost", "快速建档", "FastAddProductView", "", "", parameters);
        }

        /// <summary>
        /// Clearing the selection also reaches SingleMainMV with null unless _isIotSend is set.
        /// </summary>
        private void OnInventoryListRefresh()
        {
            StockSelectedItem = null;
        }

        /// <summary>
        /// 初始化条件下拉框
        /// </summary>
        private void FillCombox()
        {
            // The first entry with Id "-1" stands for no category filter; the others use
            // CategoryPath as Id, and only categories with PcLevel 1 or lower are listed.
            var categorys = new List<ComboxItemModel>();
            categorys.Add(new ComboxItemModel { Id = "-1", Name = "全部分类" });
            var list = _productCategoryService.GetAllCategoryItemsByTenanId(0);
            if (list.IsNotNullAndEmpty())
            {
                foreach (var item in list)
                {
                    if (item.PcLevel <= 1)
                    {
                        categorys.Add(new ComboxItemModel { Id = item.CategoryPath, Name = item.PcName });
                    }
                }
            }
            Categorys = categorys;
            // Both selections go through their setters, so each can start a QueryFirst; the later
            // Reset call cancels them.
            SelectedCategory = Categorys.FirstOrDefault();
            SelectedGoodType = GoodTypes.FirstOrDefault();
        }

        /// <summary>
        /// 初始化商品下拉框
        /// </summary>
        private void FillGoodTypes()
        {
            // The Id strings "-1" to "2" are sent as GoodType by QueryDb, and "-1" is the
            // no-filter entry.
            var categorys = new List<ComboxItemModel>();
            categorys.Add(new ComboxItemModel { Id = "-1", Name = "全部类型" });
            categorys.Add(new ComboxItemModel { Id = "0", Name = "标准商品" });
            categorys.Add(new ComboxItemModel { Id = "1", Name = "称重商品" });
            categorys.Add(new ComboxItemModel { Id = "2", Name = "计数商品" });

            GoodTypes = categorys;
        }

        /// <summary>
        /// 清除快速查询文本
        /// </summary>
        private void ClearTextMethod()
        {
            // Goes through the SearchText setter, so clearing also requeries.
            SearchText = "";
        }

        /// <summary>
        /// Only one column sorts at a time, so the other column's direction is closed. If the
        /// clicked column's direction is already None, sorting is turned off (sortName 0). The
        /// column's direction is read as the view has already set it.
        /// </summary>
        private void SortMethod(string colName)
        {
            // Example: clicking the stock column after the view set InvNum to Asc gives sortName 1
            // and PurPrice None, and QueryDb then asks for ascending stock.
            if (colName == "invNum")
            {
                sortName = 1;
                PurPrice = SortDirection.None;
                if (InvNum == SortDirection.None)
                {
                    sortName = 0;
                }
            }
            else
            {
                sortName = 2;
                InvNum = SortDirection.None;
                if (PurPrice == SortDirection.None)
                {
                    sortName = 0;
                }
            }
            QueryFirst();
        }

        /// <summary>
        /// [模拟数据]添加10条数据
        /// </summary>
        private void AddStockMockMethod()
        {
            // Creates ten stock records with ProductIds 0 to 9 through the stock service; the
            // shown list is not refreshed here.
            for (var i = 0; i < 10; i++)
            {
                var stock = new ProductStockDto
                {
                    ProductId = i,
                    ProductName = "本地插入商品" + i
                };
                _productStockService.AddStock(stock);
            }
        }

        /// <summary>
        /// 点击快速建档添加商品后，重置下拉框
        /// </summary>
        private void Reset(SelectProductModelDto item = null)
        {
            // Returns every filter, sort and price mode to its defaults and loads page 0; item,
            // when given, is selected after loading. Each setter below may queue its own
            // QueryFirst, but the final QueryFirst(item) cancels them if they are still waiting.
            page = 0;
            sortName = 0;
            SearchText = "";
            StockDtos = new();
            SelectedCategory = Categorys.FirstOrDefault();
            SelectedGoodType = GoodTypes.FirstOrDefault();
            PurPrice = SortDirection.None;
            InvNum = SortDirection.None;
            #region 平均进价/最新进价
            // SalePriceMode 1 selects last purchase prices; a null cache or any other mode uses
            // average prices. Queries queued above run later, so they already read the new
            // isLastPrice.
            if (Global.InventoryCache != null && Global.InventoryCache.SalePriceMode == 1)
            {
                isLastPrice = true;
                PriceTitleName = $"最新进货价(元)";
            }
            else
            {
                PriceTitleName = $"平均进货价(元)";
                isLastPrice = false;
            }
            #endregion
            QueryFirst(item);
        }

        /// <summary>
        /// Clears the list at once, then runs the load after a 100 ms delay. A newer call cancels
        /// this one during the delay, so a burst of changes loads only once.
        /// </summary>
        private void QueryFirst(SelectProductModelDto item = null)
        {
            page = 0;
            StockDtos = new();
            GCUtil.BigDataGC();
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            Task.Run(async () =>
            {
                // The token is read from the field when the task starts; a cancelled delay throws
                // and ends the task before the dispatcher is reached.
                var token = _cts.Token;
                await Task.Delay(100, token);
                token.ThrowIfCancellationRequested();
                // Invoke runs the load on the UI thread because QueryDb changes the bound
                // StockDtos collection; the event published first goes out before the rows load.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _eventAggregator.GetEvent<StockRefreshScorllerEvent>().Publish(StockTitleEmun.Number);
                    QueryDb();
                    if (item != null)
                    {
                        // Finds the requested product by SpecId among the first page only; if it
                        // is not there, the selection becomes null.
                        StockSelectedItem = StockDtos.Where(x => x.SpecId == item.SpecId).FirstOrDefault();
                    }
                });
            }, _cts.Token);
        }

        /// <summary>
        /// Builds the search parameters from the current filters, loads one page and merges it into
        /// StockDtos by SpecId, so a row already present is updated rather than added twice.
        /// </summary>
        private void QueryDb()
        {
            if (isloading)
            {
                return;
            }
            var param = new StockMainSearchParam();
            param.SearchText = SearchText;
            param.GoodType = SelectedGoodType.Id;
            param.CategoryPath = SelectedCategory.Id;
            param.SortName = sortName;
            param.IsLastPrice = isLastPrice;

            // SortName 1 sorts by stock and 2 by purchase price. Sort set to true means
            // ascending. Without a sort column, Sort stays false.
            if (param.SortName > 0)
            {
                if (param.SortName == 2) //进货价
                {
                    param.Sort = PurPrice == SortDirection.Asc;
                }
                else if (param.SortName == 1) //库存
                {
                    param.Sort = InvNum == SortDirection.Asc;
                }
                else
                {
                    param.Sort = false;
                }
            }
            else
            {
                param.Sort = false;
            }

            // Item2 is taken as the total row count. Example: with 45 rows, page 1 gives 20 * 2 =
            // 40, which is less than 45, so more pages follow; page 2 gives 60, which reaches 45,
            // so it is the last page.
            isLastPage = false;
            var tuple = _productStockList.SearchProductStocksPaging(P_Size, page, param);
            if (P_Size * (page + 1) >= tuple.Item2)
            {
                isLastPage = true;
            }
            foreach (var dto in tuple.Item1)
            {
                var info = Convert2StockListInfo(dto);
                var temp = StockDtos.Where(x => x.SpecId == info.SpecId).FirstOrDefault();
                if (temp == null)
                {
                    StockDtos.Add(info);
                }
                else
                {
                    // Refreshes every displayed field and the Tag of the existing instance, so
                    // bindings and the current selection keep pointing at the same object.
                    temp.Tag = dto;
                    temp.pName = dto.pName;
                    temp.SpecId = dto.SpecId;
                    temp.puName = dto.puName;
                    temp.BarCode = dto.BarCode;
                    temp.AvgPurchasePrice = dto.AvgPurchasePrice;
                    temp.LastPurchasePrice = dto.LastPurchasePrice;
                    temp.Id = dto.ProductId;
                    temp.invQuantity = dto.invQuantity.ToString("0.###");
                    temp.UnitId = dto.UnitId;
                    temp.Price = isLastPrice ? temp.LastPurchasePrice.ToString("0.0000") : temp.AvgPurchasePrice.ToString("0.0000");
                }
            }

            //重置iot数据
            if (_isIotSend)
            {
                // Ends the window opened by OnUpdataInventoryInfo, so later selection changes
                // reach SingleMainMV again.
                _isIotSend = false;
            }
        }

        /// <summary>
        /// Tag keeps the source dto for StockWarn, Detail and IoT updates; invQuantity uses
        /// "0.###", so 3 becomes "3", and Price shows four decimals of the price chosen by
        /// isLastPrice.
        /// </summary>
        private StockListInfo Convert2StockListInfo(ProductStockExtendDto dto)
        {
            var info = new StockListInfo
            {
                Tag = dto,
                pName = dto.pName,
                SpecId = dto.SpecId,
                puName = dto.puName,
                BarCode = dto.BarCode,
                AvgPurchasePrice = dto.AvgPurchasePrice,
                LastPurchasePrice = dto.LastPurchasePrice,
                Id = dto.ProductId,
                invQuantity = dto.invQuantity.ToString("0.###"),
                UnitId = dto.UnitId,
                Price = isLastPrice ? dto.LastPurchasePrice.ToString("0.0000") : dto.AvgPurchasePrice.ToString("0.0000")
            };
            return info;
        }

        /// <summary>
        /// Appends the next page only after a first page exists, so scrolling before the initial
        /// load adds nothing. The flag around QueryDb covers the call, which runs synchronously.
        /// </summary>
        public void NextPage()
        {
            if (isloading || isLastPage || isQuarying || StockDtos == null || StockDtos.Count == 0)
            {
                return;
            }

            isQuarying = true;
            page++;
            QueryDb();
            isQuarying = false;
        }

        /// <summary>
        /// 预警
        /// </summary>
        /// <param name="obj"></param>
        private void StockWarn(object obj)
        {
            // Needs an online check first, then a row with a dto in Tag, which is passed as JSON
            // to the warning view.
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }
            if (obj == null)
            {
                return;
            }
            var item = obj as StockListInfo;
            if (item == null || item.Tag == null)
            {
                return;
            }
            var jsondata = JsonConvert.SerializeObject(item.Tag);
            var parameters = new NavigationParameters
            {
              { "jsondata", jsondata }
            };
            _navRegionManager.NavProductRegion("MaskHost", "预警", "StockSellByDateWarningView", "", "", parameters);
        }

        /// <summary>
        /// 商品详情
        /// </summary>
        /// <param name="obj"></param>
        private void Detail(object obj)
        {
            // Opens the detail view in the main second region with the product id, the row's dto
            // as JSON and a flag marking it as opened from stock.
            if (obj == null)
            {
                return;
            }
            var item = obj as StockListInfo;
            if (item == null)
            {
                return;
            }
            var data = JsonConvert.SerializeObject(item.Tag);
            var title = "商品详情";
            var parameters = new NavigationParameters
            {
                {"productId", item.Id },
                {"data", data },
                {"isStock", true }
            };
            _navRegionManager.NavProductRegion("MainSecondRegion", title, "ProductDetailView", "", "", parameters);
        }

        /// <summary>
        /// Returning true lets navigation reuse this instance, so filters, pages and SingleMainMV
        /// carry over between visits.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Pairs with the subscription in OnNavigatedTo so scans made in other views are not
            // handled here.
            _eventAggregator.GetEvent<ScanBarCodeEvent>().Unsubscribe(OnScanBarCode);
            GCUtil.ManualGC();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Runs at ContextIdle priority on the UI thread. The scan subscription is made on each
            // visit, before the isloading guard.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _eventAggregator.GetEvent<ScanBarCodeEvent>().Subscribe(OnScanBarCode);
                if (isloading)
                {
                    return;
                }
                // isloading blocks QueryDb and NextPage while the combo boxes are filled; it is
                // cleared before Reset so Reset's query can load.
                isloading = true;
                if (SingleMainMV == null)
                {
                    // Resolved once and then reused on later visits; Init runs on every visit.
                    SingleMainMV = _containerProvider.Resolve<SingleMainViewModel>();
                }
                SingleMainMV.Init();
                FillCombox();
                isloading = false;
                Reset();
                FastAction = FastCallBack;
            }), DispatcherPriority.ContextIdle);
        }
        /// <summary>
        /// Called through FastAction by the fast-add view; resets all filters and selects the
        /// returned product if it appears on the first page.
        /// </summary>
        private void FastCallBack(SelectProductModelDto item)
        {
            Reset(item);
        }
    }
}
