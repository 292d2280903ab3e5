/*
 * Runs the batch inbound screen, where the user collects product rows, sets quantities, purchase
 * prices and production dates, and posts the selected rows to the stock service as one inbound
 * receipt. Rows enter the list in three ways: the product picker dialog, barcode scans, and the
 * quick-create view. Each change to the list or to a row's selection goes through RefshSelectState
 * and CaleType, which keep the select-all box, the selected count, the totals and the
 * hang/retrieve mode in step. Confirming runs Validation, then a BatchInfoView dialog, then the
 * posting callback, which also updates the local inventory cache and can print a ticket.
 * Unfinished lists can be hung as JSON orders in the order service and later restored; the order
 * picker and helper views reach back into this instance through static callbacks set before each
 * navigation.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Core.Interfaces;
using Product.Core.Interfaces.Stock;
using Product.Data.Helper;
using Product.Infrastructure.Enums;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Utils;
using Product.Main.Behavior;
using Product.Main.ViewModel;
using Product.Model;
using Product.Model.Request;
using Product.Model.Response;
using Product.Model.Stock;
using Product.Print;
using Product.Stock.Business;
using Product.Stock.Model;
using Product.Stock.ViewModels.Common;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Interface;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Dtos.Enums;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Product.Stock.ViewModels.Betch;

#region

/// <summary>
///     批量入库
/// </summary>
public class BetchInStockViewModel : ProductBaseViewModel, INavigationAware, IHangOrder
{
    private readonly IProductStockService _productStockService;
    private readonly IContainerProvider _containerProvider;
    private readonly INavRegionManager _navRegionManager;
    private readonly IDialogService _dialogService;
    private readonly IEventAggregator _eventAggregator;
    private readonly ILogger _logger;
    private readonly ILeftNavigation _leftNavigation;
    private readonly IProductAdd _productAddService;
    private readonly IProductService _productService;
    private readonly IProductStockList _productStockList;
    private readonly IProductOrderService _productOrderService;
    /// <summary>
    /// Free-text reason for the "other" inbound type, filled by TypeSelectCallBack. It is sent as
    /// the remark only while BusinessHelper.OrtherType holds for the selected type, and while it is
    /// empty InTypeSelectChanged will not let that type stay selected.
    /// </summary>
    protected string ortherReson;

    /// <summary>
    /// InitCommand runs before the remaining services are stored. That is harmless because the
    /// commands only capture method groups and nothing is executed here. The login-out subscription
    /// is made once per instance, so unlike the barcode subscription it is in effect whether or not
    /// this view is the current navigation target.
    /// </summary>
    public BetchInStockViewModel(IProductStockService productStockService,
        IContainerProvider containerProvider,
        IDialogService dialogService,
        INavRegionManager navRegionManager,
        IEventAggregator eventAggregator,
        ILogger logger,
        ILeftNavigation leftNavigation,
        IProductAdd productAddService,
        IProductService productService,
        IProductStockList productStockList,
        IProductOrderService productOrderService)
    {
        _productStockService = productStockService;
        _containerProvider = containerProvider;
        _dialogService = dialogService;
        InitCommand();
        _navRegionManager = navRegionManager;
        _eventAggregator = eventAggregator;
        _logger = logger;
        _leftNavigation = leftNavigation;
        _productAddService = productAddService;
        _productService = productService;
        _productStockList = productStockList;
        _productOrderService = productOrderService;
        _eventAggregator.GetEvent<LoginOutEvent>().Subscribe(OnLoginOut);
    }

    /// <summary>
    /// Supplier list filled by GetAllSupplier, with a placeholder entry at index 0 that has only a
    /// name.
    /// </summary>
    private List<InvSupplierVo> _suppliers;

    public List<InvSupplierVo> Suppliers
    {
        get => _suppliers;
        set
        {
            if (Equals(_suppliers, value)) return;
            _suppliers = value;
            OnPropertyChanged(nameof(Suppliers));
        }
    }

    /// <summary>
    /// Combo selection over Suppliers. Submission and validation read Supplier, not this property.
    /// </summary>
    private InvSupplierVo _selectedSupplier;

    public InvSupplierVo SelectedSupplier
    {
        get => _selectedSupplier;
        set
        {
            if (Equals(_selectedSupplier, value)) return;
            _selectedSupplier = value;
            OnPropertyChanged(nameof(SelectedSupplier));
        }
    }

    /// <summary>
    /// Operation dictionary entries loaded by GetInStockType. The posted business type comes from
    /// SelectedItem and InTypeList instead.
    /// </summary>
    private List<InvOperateDictResultModel> _inStockType;

    public List<InvOperateDictResultModel> InStockType
    {
        get => _inStockType;
        set
        {
            if (Equals(_inStockType, value)) return;
            _inStockType = value;
            OnPropertyChanged(nameof(InStockType));
        }
    }

    private InvOperateDictResultModel _selectedInStockType;

    public InvOperateDictResultModel SelectedInStockType
    {
        get => _selectedInStockType;
        set
        {
            if (Equals(_selectedInStockType, value)) return;
            _selectedInStockType = value;
            OnPropertyChanged(nameof(SelectedInStockType));
        }
    }

    /// <summary>
    /// The rows on screen. Only rows with IsSelected set are counted, totalled, posted and printed,
    /// but hanging an order saves every row.
    /// </summary>
    private ObservableCollection<BetchInOrOutStockInfo> _betchInOrOutStockInfos = new();

    public ObservableCollection<BetchInOrOutStockInfo> BetchInOrOutStockInfos
    {
        get => _betchInOrOutStockInfos;
        set
        {
            if (Equals(_betchInOrOutStockInfos, value)) return;
            _betchInOrOutStockInfos = value;
            // CheckCommand, CheckRollCommand and OrderCommand build a new command on each read, so
            // raising their names makes bindings fetch fresh instances.
            OnPropertyChanged(nameof(CheckCommand));
            OnPropertyChanged(nameof(CheckRollCommand));
            OnPropertyChanged(nameof(OrderCommand));
            OnPropertyChanged(nameof(BetchInOrOutStockInfos));
        }
    }

    /// <summary>
    /// Inbound types built by FillComBox. Each Id is the dictionary OperateType, or the
    /// BusinessType text when OperateType is empty.
    /// </summary>
    private ObservableCollection<ComboxItemModel> _inTypeList;

    public ObservableCollection<ComboxItemModel> InTypeList
    {
        get => _inTypeList;
        set
        {
            if (Equals(_inTypeList, value)) return;
            _inTypeList = value;
            OnPropertyChanged(nameof(InTypeList));
        }
    }

    private ComboxItemModel _selectedItem;

    public ComboxItemModel SelectedItem
    {
        get => _selectedItem;

        set
        {
            if (Equals(_selectedItem, value)) return;
            // The check runs before the field changes, so InTypeSelectChanged sees both the new
            // and the old item and can queue a switch back to the old one.
            InTypeSelectChanged(value, _selectedItem);
            SetProperty(ref _selectedItem, value);
        }
    }
    /// <summary>
    /// Bound to the select-all box. RefshSelectState sets it true only when the list is non-empty
    /// and every row is selected, and AllChecked copies it onto every row.
    /// </summary>
    private bool _selectedAll;

    public bool SelectedAll
    {
        get => _selectedAll;
        set
        {
            if (_selectedAll == value) return;
            _selectedAll = value;
            OnPropertyChanged(nameof(SelectedAll));
        }
    }

    /// <summary>
    /// The supplier actually posted and printed. It is set only by SelectSupplierCallBack, and
    /// GetAllSupplier resets it to null, so Validation makes the user pick a supplier again after
    /// each Init.
    /// </summary>
    private ComboxItemModel _supplier;

    public ComboxItemModel Supplier
    {
        get => _supplier;

        set
        {
            if (Equals(_supplier, value)) return;
            SetProperty(ref _supplier, value);
        }
    }

    private DelegateCommand _selectedProductCommand;

    public DelegateCommand SelectedProductCommand
    {
        get => _selectedProductCommand;
        set
        {
            if (Equals(_selectedProductCommand, value)) return;
            _selectedProductCommand = value;
            OnPropertyChanged(nameof(SelectedProductCommand));
        }
    }
    private DelegateCommand _allCheckedCommand;

    public DelegateCommand AllCheckedCommand
    {
        get => _allCheckedCommand;
        set
        {
            if (Equals(_allCheckedCommand, value)) return;
            _allCheckedCommand = value;
            OnPropertyChanged(nameof(AllCheckedCommand));
        }
    }

    /// <summary>
    /// 键盘按钮
    /// </summary>
    private ICommand _keyBoradCommand;
    /// <summary>
    /// 键盘按钮
    /// </summary>
    public ICommand KeyBoradCommand
    {
        get => _keyBoradCommand;
        set
        {
            if (Equals(_keyBoradCommand, value)) return;
            _keyBoradCommand = value;
            OnPropertyChanged(nameof(KeyBoradCommand));
        }
    }
    private ICommand _supplierSelectedClickCmd;

    public ICommand SupplierSelectedClickCmd
    {
        get => _supplierSelectedClickCmd;
        private set
        {
            if (Equals(_supplierSelectedClickCmd, value)) return;
            _supplierSelectedClickCmd = value;
            OnPropertyChanged(nameof(SupplierSelectedClickCmd));
        }
    }
    private ICommand _delectedCommand;

    public ICommand DelectedCommand
    {
        get => _delectedCommand;
        private set
        {
            if (Equals(_delectedCommand, value)) return;
            _delectedCommand = value;
            OnPropertyChanged(nameof(DelectedCommand));
        }
    }
    private ICommand _setDateCommand;

    public ICommand SetDateCommand
    {
        get => _setDateCommand;
        private set
        {
            if (Equals(_setDateCommand, value)) return;
            _setDateCommand = value;
            OnPropertyChanged(nameof(SetDateCommand));
        }
    }
    private ICommand _confirmCommand;

    public ICommand ConfirmCommand
    {
        get => _confirmCommand;
        private set
        {
            if (Equals(_confirmCommand, value)) return;
            _confirmCommand = value;
            OnPropertyChanged(nameof(ConfirmCommand));
        }
    }
    /// <summary>
    /// A new command on every read, which is why several setters raise this name.
    /// </summary>
    public DelegateCommand<object> CheckCommand => new(CheckSingleProduct);

    public DelegateCommand<object> CheckRollCommand => new(CheckRollProduct);

    private DelegateCommand _storageRecordCommand;

    public DelegateCommand StorageRecordCommand
    {
        get => _storageRecordCommand;
        set
        {
            if (Equals(_storageRecordCommand, value)) return;
            _storageRecordCommand = value;
            OnPropertyChanged(nameof(StorageRecordCommand));
        }
    }

    /// <summary>
    /// Number of selected rows, not the sum of their quantities, passed to BatchInfoView as
    /// InInventory.
    /// </summary>
    private int _inInventory;

    public int InInventory
    {
        get => _inInventory;
        set
        {
            if (_inInventory == value) return;
            _inInventory = value;
            OnPropertyChanged(nameof(InInventory));
        }
    }

    /// <summary>
    /// Sum of the selected rows' quantities. Raising OrderCommand lets the hang button rebind
    /// whenever the totals change.
    /// </summary>
    private decimal _inInvertoryNumber;

    public decimal InInvertoryNumber
    {
        get => _inInvertoryNumber;
        set
        {
            if (decimal.Equals(_inInvertoryNumber, value)) return;
            _inInvertoryNumber = value;
            OnPropertyChanged(nameof(OrderCommand));
            OnPropertyChanged(nameof(InInvertoryNumber));
        }
    }

    /// <summary>
    /// Formatted total purchase amount of the selected rows, produced by AllPrice through
    /// TostringFormat and passed on as text.
    /// </summary>
    private string _totalPrice = "0.0000";

    public string TotalPrice
    {
        get => _totalPrice;
        set
        {
            if (string.Equals(_totalPrice, value, StringComparison.Ordinal)) return;
            _totalPrice = value;
            OnPropertyChanged(nameof(OrderCommand));
            OnPropertyChanged(nameof(TotalPrice));
        }
    }
    /// <summary>
    /// Drops the working rows on logout so the next user does not see them. Totals are recomputed
    /// on the next CaleType.
    /// </summary>
    private void OnLoginOut()
    {
        BetchInOrOutStockInfos.Clear();
    }
    /// <summary>
    /// Command properties with private or public setters are assigned once here. CheckCommand,
    /// CheckRollCommand and OrderCommand are expression-bodied and are not set here.
    /// </summary>
    private void InitCommand()
    {
        SelectedProductCommand = new DelegateCommand(SelectedProductMethod);
        AllCheckedCommand = new DelegateCommand(AllChecked);
        StorageRecordCommand = new DelegateCommand(StorageRecord);
        KeyBoradCommand = new DelegateCommand<object>(KeyBoradMethod);
        SupplierSelectedClickCmd = new DelegateCommand(SupplierSelectedClickMethod);
        DelectedCommand = new DelegateCommand<object>(DelectedMethod);
        SetDateCommand = new DelegateCommand<object>(SetDateMethod);
        ConfirmCommand = new DelegateCommand(ConfirmMethod);
    }


    /// <summary>
    /// Opens the numeric keyboard for the clicked element without moving keyboard focus to it.
    /// </summary>
    private void KeyBoradMethod(object sender)
    {
        Product.Main.Behavior.NumberKeyBoardBehavior.ShowNumKeyBoardWithOutFocus(sender);
    }
    /// <summary>
    /// 选择商品
    /// </summary>
    private void SelectedProductMethod()
    {
        // Passes the spec ids already in the list so the picker can start from the current
        // selection. The picker's result then replaces the list in OnCallback.
        DialogParameters param = new()
        {
            { "SpecIds", BetchInOrOutStockInfos.Select(t => t.SpcId).ToList() }
        };
        _dialogService.ShowDialog("SelectProductView", param, OnCallback);
    }

    private void OnCallback(IDialogResult result)
    {
        // Cancelling the picker leaves the list unchanged.
        if (result.Result != ButtonResult.OK) return;

        List<SelectProductModelDto> value = result.Parameters.GetValue<List<SelectProductModelDto>>("result");

        // Confirming with nothing picked empties the list and resets the select-all box and
        // totals.
        if (value == null || !value.Any())
        {
            BetchInOrOutStockInfos.Clear();
            RefshSelectState();
            CaleType();
            return;
        }

        // Keeps only rows whose spec id is still in the result. For example, with rows A and B and
        // a result of B and C, A is removed here and C is appended below while B keeps its edited
        // values.
        BetchInOrOutStockInfos.RemoveAll(t => value.All(z => z.SpecId != t.SpcId));

        LoadingWindowHelper.ShowLoading("");

        // The adding is queued at ContextIdle so the loading window can render first. Completed
        // runs after the queued work, even after an exception, and it is where the loading window
        // is closed on success.
        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, () =>
        {
            try
            {
                foreach (SelectProductModelDto item in value)
                {
                    if (BetchInOrOutStockInfos.FirstOrDefault(t => t.SpcId == item.SpecId) == null)
                    {
                        AddBatchInfo(item);
                    }
                }

                RefshSelectState();
                CaleType();
            }
            catch (Exception e)
            {
                // On failure the rows added so far stay in the list, and the Completed handler
                // still refreshes the totals.
                LoadingWindowHelper.CloseLoading();
                _logger.Error($@"批量入库选商品异常：{e}");
            }
        }).Completed += (sender, e) =>
        {
            RefshSelectState();
            CaleType();
            LoadingWindowHelper.CloseLoading();
        };
    }

    /// <summary>
    /// 跳转至入库记录
    /// </summary>
    private void StorageRecord()
    {
        // Opens the record list filtered to batch inbound operations in the main second region.
        NavigationParameters navParam = new();
        navParam.Add("opType", BusinessTypeEnum.BatchInbound);
        _navRegionManager.NavProductRegion("MainSecondRegion", "入库记录", "RecordsView", "", "", navParam);
    }

    /// <summary>
    /// Returning true makes Prism reuse this instance on every navigation to the view, so the
    /// fields survive leaving and returning; OnNavigatedTo clears the rows each time.
    /// </summary>
    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
        return true;
    }

    /// <summary>
    /// Stops scan handling while the view is not shown. OnNavigatedTo subscribes again on return.
    /// </summary>
    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
        _eventAggregator.GetEvent<Core.Events.ScanBarCodeEvent>().Unsubscribe(OnScanBarCode);
    }

    public void OnNavigatedTo(NavigationContext navigationContext)
    {
        // When the online check fails, nothing below runs. The scan subscription, reset and
        // callback wiring are then all skipped.
        if (!OnlineValidUtil.RequireOnline()) return;

        // Each OnNavigatedTo subscribes once and each OnNavigatedFrom unsubscribes, so the pair
        // has to stay balanced for scans to be handled once.
        _eventAggregator.GetEvent<Core.Events.ScanBarCodeEvent>().Subscribe(OnScanBarCode);
        BetchInOrOutStockInfos.Clear();
        Init();
        InitOrder();
        // These callbacks are set through the type rather than an instance, so the order picker
        // calls whichever screen assigned them last. They have to be reassigned on each arrival.
        ProductGetOrderViewModel.ResultCallback = OnGetOrder;
        ProductGetOrderViewModel.DelectCallback = OnDelectOrder;
        ProductGetOrderViewModel.DelectAll = OnDelectAllOrder;
        FastAction = FastCallBack;
    }

    private void OnScanBarCode(string obj)
    {
        // The check runs before the barcode is looked at. It stops adding once the list holds more
        // than 500 rows, so a 501st row can still get in.
        if (BetchInOrOutStockInfos.Count > 500)
        {
            Toast.Show("最多支持500条商品得批量操作", MessageBoxImage.None);
            return;
        }

        // The event also fires while other screens are shown, so only scans made while batch
        // inbound is the selected left menu are handled.
        if (_leftNavigation.GetSelectMenu() != MenuType.BatchInbound)
        {
            return;
        }

        try
        {
            if (string.IsNullOrEmpty(obj))
            {
                return;
            }

            // A known barcode is added directly. An unknown one leads to quick creation only when
            // fast recording is on and the code has exactly 13 characters; any other unknown code
            // is ignored.
            if (_productAddService.ExistBarCode(obj))
            {
                AddFastProduct(obj);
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
        catch (Exception e)
        {
            _logger.Error("搜索商品列表", e);
        }

        // Reached only after an exception or after AddProduct, because every other path returns
        // earlier.
        _logger.Info($"商品盘点收到条码：{obj}");
    }

    private void AddFastProduct(string obj)
    {
        // The barcode is used as a name search, and the exact barcode match is then picked from
        // the hits. An empty result or no exact match adds nothing.
        List<SelectProductModelDto> value = _productService.QueryProductByName(obj);
        SelectProductModelDto item = value.FirstOrDefault(t => t.BarCode == obj);
        if (item != null)
        {
            // A product already in the list is left as it is: its quantity is not increased and
            // the row is not moved.
            if (BetchInOrOutStockInfos.FirstOrDefault(t => t.SpcId == item.SpecId) != null) return;
            AddBatchInfo(item, true);
            RefshSelectState();
            CaleType();
        }
    }

    public void AddProduct(string barCode)
    {
        // FastAction is handed to the quick-create view, so the created product returns through
        // FastCallBack and lands at the top of the list.
        NavigationParameters navParam = new() { { Consts.ProductBarCode, barCode }, { "Action", FastAction } };
        _navRegionManager.NavProductRegion("MaskHost", "快速建档", "FastAddProductView", "", "", navParam);
    }

    /// <summary>
    /// Callback handed to the quick-create view. OnNavigatedTo sets it to FastCallBack.
    /// </summary>
    private Action<SelectProductModelDto> _fastAction;

    private Action<SelectProductModelDto> FastAction
    {
        get => _fastAction;
        set
        {
            if (Equals(_fastAction, value)) return;
            _fastAction = value;
            OnPropertyChanged(nameof(FastAction));
        }
    }

    /// <summary>
    /// The row whose date picker is open. SetDate needs it because the picker's callback carries
    /// only the chosen date.
    /// </summary>
    private BetchInOrOutStockInfo _stockInfo;

    /// <summary>
    /// Called by the quick-create view with the new product. Duplicates by spec id are ignored, as
    /// in AddFastProduct.
    /// </summary>
    private void FastCallBack(SelectProductModelDto item)
    {
        if (BetchInOrOutStockInfos.FirstOrDefault(t => t.SpcId == item.SpecId) != null) return;
        AddBatchInfo(item, true);
        RefshSelectState();
        CaleType();
    }

    /// <summary>
    /// Builds a row for a product with quantity "1", selected. AllPriceCallBack lets the row ask
    /// for a new total when its own values change.
    /// </summary>
    private void AddBatchInfo(SelectProductModelDto item, bool first = false)
    {
        BetchInOrOutStockInfo model = new BetchInOrOutStockInfo
        {
            Id = item.Id,
            ProductName = item.pName,
            SpcId = item.SpecId,
            CurrentStock = item.invQuantity,
            InStockNumber = "1",
            Price = item.SalePrice,
            AvgPurchasePrice = item.AvgPurchasePrice,
            LastPurchasePrice = item.LastPurchasePrice,
            UnitName = item.puName,
            CoverImageAddress = item.CoverImageAddress,
            BarCode = item.BarCode,
            WeightWay = (int)item.WeightWay,
            IsSelected = true,
            AllPriceCallBack = AllPrice
        };

        // With SalePriceMode 1 in the inventory cache the row starts from the last purchase price,
        // otherwise from the average. Either is written with four decimals, for example 12.5
        // becomes "12.5000".
        if (Global.InventoryCache != null && Global.InventoryCache.SalePriceMode == 1)
        {
            model.PurPrice = model.LastPurchasePrice.ToString("0.0000");
        }
        else
        {
            model.PurPrice = model.AvgPurchasePrice.ToString("0.0000");
        }

        // Scanned and quick-created products go to the top, while picker results are appended in
        // picker order.
        if (first)
        {
            BetchInOrOutStockInfos.Insert(0, model);
            return;
        }
        BetchInOrOutStockInfos.Add(model);
    }

    #region Init
    /// <summary>
    /// Resets the screen after navigation and after a successful post. The three loaders run
    /// without being awaited, so their data arrives after Init returns.
    /// </summary>
    private void Init()
    {
        SelectedAll = false;
        OrderName = 1;
        CaleType();
        GetAllSupplier();
        GetInStockType();
        FillComBox();
    }

    private async void GetAllSupplier()
    {
        List<InvSupplierVo> dto = await _productStockService.GetSupplier();
        // The placeholder is inserted at index 0 and selected, so the combo shows a prompt instead
        // of a real supplier.
        dto.Insert(0, new InvSupplierVo
        {
            SupplierName = "选择供应商"
        });
        Suppliers = new List<InvSupplierVo>(dto);
        SelectedSupplier = Suppliers[0];
        // Clearing Supplier makes Validation open the supplier picker before the next post.
        Supplier = null;
    }

    private async void GetInStockType()
    {
        // Requests the operation dictionary with business type 2. The first entry becomes the
        // selection, or null when the list is empty.
        InvOperateDictReq invOperateDictReq = new InvOperateDictReq
        {
            BusinessType = 2
        };
        var dto = await _productStockService.GetOperateDict(invOperateDictReq);
        InStockType = dto.DataList;
        SelectedInStockType = InStockType.FirstOrDefault();
    }

    private void SupplierSelectedClickMethod()
    {
        NavigationParameters param = new() { { "Supplier", Supplier } };
        // Sets the static callback before navigating so the supplier picker writes its choice back
        // to this instance. The current Supplier is passed so it can be shown as selected.
        SupplierSelectedViewModel.CallBack = SelectSupplierCallBack;
        _navRegionManager.NavProductRegion("MaskHost", "供应商选择", "SupplierSelectedView", "", "", param);
    }

    /// <summary>
    /// Removes the row passed by the delete button and then recomputes, even when the argument is
    /// not a row.
    /// </summary>
    private void DelectedMethod(object obj)
    {
        if (obj is BetchInOrOutStockInfo info)
        {
            BetchInOrOutStockInfos.Remove(info);
        }

        RefshSelectState();
        CaleType();
    }

    private void SetDateMethod(object obj)
    {
        if (obj is not BetchInOrOutStockInfo info) return;
        NavigationParameters param = new();
        // The picker starts on the row's own date once one has been set, otherwise on today.
        if (info.IsShowDate)
        {
            param.Add("Date", info.DateOfManufacture);
        }
        else
        {
            param.Add("Date", DateTime.Now);
        }
        DateSelectedViewModel.CallBack = SetDate;
        // Stored before navigating because SetDate is called later with only the date.
        _stockInfo = info;
        _navRegionManager.NavProductRegion("MaskHost", "日期选择", "DateSelectedView", "", "", param);
    }

    /// <summary>
    /// Marks the row as having a date, so it is shown and restored from hung orders.
    /// </summary>
    private void SetDate(DateTime time)
    {
        _stockInfo.IsShowDate = true;
        _stockInfo.DateOfManufacture = time;
    }

    private void ConfirmMethod()
    {
        // Validation may itself open the supplier picker or a confirmation dialog, and it returns
        // false to stop here.
        if (!Validation()) return;
        // BatchInfoView receives the inbound type, the number of selected rows and the formatted
        // total. On OK, OnBatchInfoViewCallback performs the post.
        DialogParameters parameters = new()
        {
            { "StoreOpType", FenverelStoreOpType.BatchInbound },
            { "Type", SelectedItem },
            { "InInventory", InInventory },
            { "TotalPrice", TotalPrice },
        };
        _dialogService.ShowDialog("BatchInfoView", parameters, OnBatchInfoViewCallback);
    }

    private async void OnBatchInfoViewCallback(IDialogResult dialogResult)
    {
        if (dialogResult.Result != ButtonResult.OK) return;
        // IsPrint from the dialog decides whether a ticket is printed after a successful post.
        var isPrint = dialogResult.Parameters.GetValue<bool>("IsPrint");

        // Supplier and SelectedItem are read without null checks; Validation and FillComBox are
        // what normally set them before the dialog can return OK.
        BatchWarehouseInPara data = new()
        {
            businessType = SelectedItem.Id.ToInt(),
            remark = BusinessHelper.OrtherType(SelectedItem.Id) ? ortherReson : null,
            supplierId = Supplier.Id.ToLong(),
            inboundList = new List<InboundVo>(),
        };

        // A deferred query, so it is evaluated again at each enumeration: once for the request,
        // once for the cache update. Both must finish before RemoveAll drops the selected rows.
        var SelectedInfo = BetchInOrOutStockInfos.Where(t => t.IsSelected);
        foreach (BetchInOrOutStockInfo info in SelectedInfo)
        {
            InboundVo inboundVo = new InboundVo
            {
                inboundQuantity = info.InStockNumber,
                producedDate = info.DateOfManufacture.ToString(),
                productId = info.Id,
                productSpecId = info.SpcId,
                purchasePrice = info.PurPrice
            };
            data.inboundList.Add(inboundVo);
        }

        LoadingWindowHelper.ShowLoading("");
        try
        {
            // Only a non-null response with Success set counts as posted. Anything else shows the
            // response message, or none when the response is null.
            var response = await _productStockList.BatchWarehouseIn(data);
            if (response != null && response.Success)
            {
                List<InventoryInfoReq> qtyArray = new List<InventoryInfoReq>();
                foreach (BetchInOrOutStockInfo si in SelectedInfo)
                {
                    var inventoryInfoReq = new InventoryInfoReq();
                    //批量入库以当前入库价为更新后的进货价
                    inventoryInfoReq.AvgPurchasePrice = si.PurPrice;
                    inventoryInfoReq.LastPurchasePrice = si.LastPurchasePrice.ToString();
                    // New local stock is the entered quantity plus the stock shown when the row
                    // was added. For example, a current stock of 5 and a quantity of "3" write
                    // "8".
                    inventoryInfoReq.InvQuantity = (si.InStockNumber.ToDecimal() + si.CurrentStock).ToString();
                    inventoryInfoReq.ProductId = si.Id;
                    inventoryInfoReq.ProductSpecId = si.SpcId;
                    inventoryInfoReq.StoreId = Global.UserInfo.user_info.storeId;
                    inventoryInfoReq.TenantId = Global.UserInfo.user_info.tenantId;
                    qtyArray.Add(inventoryInfoReq);
                }

                // Writes the recomputed prices and quantities for each posted row into the local
                // inventory store for the current store and tenant.
                _productStockService.UpdateCoverBatchSync(qtyArray);
                GCUtil.BigDataGC();
                LoadingWindowHelper.CloseLoading();

                // Printing has to happen before RemoveAll, because PrintTicket reads the selected
                // rows to build the receipt lines.
                if (isPrint) PrintTicket(response);
                BetchInOrOutStockInfos.RemoveAll(item => item.IsSelected);
                Toast.Success("商品入库成功");
                // Init reloads the supplier and type lists and resets Supplier, so the next batch
                // starts from an empty supplier choice.
                Init();
            }
            else
            {
                LoadingWindowHelper.CloseLoading();
                Toast.Show($"入库失败：{response?.Message}", MessageBoxImage.None);
            }
        }
        catch (Exception e)
        {
            _logger.Error($"入库异常:{e}");
        }
        finally
        {
            // Closes the loading window on every path, including when an exception is only logged.
            LoadingWindowHelper.CloseLoading();
        }
    }

    /// <summary>
    /// Builds the printed receipt: header data from the server response, lines from the rows still
    /// selected on screen. Any failure is logged and does not affect the completed post.
    /// </summary>
    private void PrintTicket(BatchWarehouseInResponse batchWarehouseInResponse)
    {
        try
        {
            InStockDetailModel model = new InStockDetailModel()
            {
                CreateTime = batchWarehouseInResponse.InboundResponse.createTime,
                ReceiptNo = batchWarehouseInResponse.InboundResponse.receiptNo,
                Remark = batchWarehouseInResponse.InboundResponse.remark,
                BusinessTypeConvert = IntToTypeString.GetAllTypeByString(batchWarehouseInResponse.InboundResponse.businessTypeConvert),
                CreateUser = batchWarehouseInResponse.InboundResponse.createUser,
                ProductCategoryNum = batchWarehouseInResponse.InboundResponse.productTotal.ToString(),
                Total = batchWarehouseInResponse.InboundResponse.inboundQuantity,
                SupplierName = Supplier.Name,
                TotalPrice = batchWarehouseInResponse.InboundResponse.inboundTotalPrice
            };

            // The business number is printed only for the type codes "7" and "3" as returned by
            // the server.
            if (batchWarehouseInResponse.InboundResponse.businessTypeConvert == "7" ||
                batchWarehouseInResponse.InboundResponse.businessTypeConvert == "3")
            {
                model.BusinessNo = batchWarehouseInResponse.InboundResponse.businessNo;
            }
            model.ReceiptList = new ObservableCollection<InvReceiptDetailInfo>();
            // Receipt lines use the on-screen quantity and purchase subtotal of each selected row,
            // not values from the response.
            foreach (BetchInOrOutStockInfo info in BetchInOrOutStockInfos.Where(t => t.IsSelected))
            {
                InvReceiptDetailInfo receiptDetailInfo = new InvReceiptDetailInfo
                {
                    ProductName = info.ProductName,
                    ActualInvNum = info.InStockNumber,
                    UnitName = info.UnitName,
                    ProductTotalPrice = info.PurPriceSubtotal
                };
                model.ReceiptList.Add(receiptDetailInfo);
            }

            InvInTicket inTicket = new InvInTicket(IntToTypeString.GetTypeByString(batchWarehouseInResponse.InboundResponse.businessTypeConvert))
            {
                TicketType = PrintTicketEnum.InPrintTicket,
                IsReprinting = false,
                StoreName = Global.UserInfo?.user_info?.storeName,
                Remark = batchWarehouseInResponse.InboundResponse.remark,
                values = BuildPrintData.BuildPrint_In(model)
            };

            // The print manager returns a success flag and a message. Only on failure is the
            // message shown.
            var printRet = ModelsPrintManager.Instance.DoPrint(inTicket, true);
            if (!printRet.Item1)
            {
                Toast.Show(printRet.Item2, MessageBoxImage.None);
            }
        }
        catch (Exception e)
        {
            _logger.Error($@"打印入库单异常,{e}");
        }
    }

    /// <summary>
    /// Checks run in order and each stops at the first problem: a missing supplier opens the
    /// picker, no selected row shows a toast, and a selected row with UsePurPrice 0 asks for
    /// confirmation.
    /// </summary>
    private bool Validation()
    {
        if (Supplier == null || Supplier.Id == null)
        {
            SupplierSelectedClickMethod();
            return false;
        }

        if (BetchInOrOutStockInfos.All(t => !t.IsSelected))
        {
            Toast.Show("请选择商品", MessageBoxImage.None);
            return false;
        }

        // Prism's ShowDialog is modal, so OnOperationViewCallback has set OperationResult by the
        // time the return reads it.
        if (BetchInOrOutStockInfos.Any(t => t.IsSelected && t.UsePurPrice == 0))
        {
            _dialogService.ShowDialog("OperationView", null, OnOperationViewCallback);
            return OperationResult;
        }

        return true;
    }

    /// <summary>
    /// Outcome of the last confirmation dialog, read by Validation right after the dialog closes.
    /// </summary>
    private bool _operationResult;

    private bool OperationResult
    {
        get => _operationResult;
        set
        {
            if (_operationResult == value) return;
            _operationResult = value;
            OnPropertyChanged(nameof(OperationResult));
        }
    }

    /// <summary>
    /// Only OK counts as confirmed. Any other result blocks the post.
    /// </summary>
    private void OnOperationViewCallback(IDialogResult result)
    {
        if (result.Result == ButtonResult.OK)
        {
            OperationResult = true;
            return;
        }
        OperationResult = false;
    }

    /// <summary>
    /// Used after a row's check box has already been toggled by its binding, so only the derived
    /// state is refreshed.
    /// </summary>
    private void CheckSingleProduct(object obj)
    {
        RefshSelectState();
        CaleType();
    }

    /// <summary>
    /// Toggles the row itself, for clicks on the row rather than on its check box.
    /// </summary>
    private void CheckRollProduct(object obj)
    {
        if (obj is not BetchInOrOutStockInfo model)
        {
            return;
        }

        model.IsSelected = !model.IsSelected;
        RefshSelectState();
        CaleType();
    }

    /// <summary>
    /// The bound box has already changed SelectedAll, and its value is copied to every row. An
    /// empty list is left alone.
    /// </summary>
    private void AllChecked()
    {
        if (!BetchInOrOutStockInfos.Any()) return;

        foreach (BetchInOrOutStockInfo info in BetchInOrOutStockInfos)
        {
            info.IsSelected = SelectedAll;
        }

        CaleType();
    }

    /// <summary>
    /// SelectedAll becomes true only for a non-empty list with every row selected. An empty list
    /// gives false.
    /// </summary>
    private void RefshSelectState()
    {
        if (BetchInOrOutStockInfos.Any())
        {
            if (BetchInOrOutStockInfos.All(o => o.IsSelected))
            {
                SelectedAll = true;
                return;
            }
        }
        SelectedAll = false;
    }

    /// <summary>
    /// Receives the choice from the supplier picker opened by SupplierSelectedClickMethod.
    /// </summary>
    private void SelectSupplierCallBack(ComboxItemModel item)
    {
        Supplier = item;
    }

    /// <summary>
    /// Recomputes everything derived from the rows. It must follow any change to the list or to a
    /// row's selection.
    /// </summary>
    private void CaleType()
    {
        var SelectedInfo = BetchInOrOutStockInfos.Where(t => t.IsSelected);
        InInventory = SelectedInfo.Count();
        AllPrice();

        // The pending-order badge depends only on AllOrder, which InitOrder refreshes.
        if (AllOrder.Count > 0)
        {
            IsShowNumb = true;
        }
        else
        {
            IsShowNumb = false;
        }

        // OrderName 1 makes OrderMethod retrieve orders, and 0 makes it hang the current list. For
        // example, after the last row is deleted the button switches to retrieving.
        if (BetchInOrOutStockInfos.Count == 0)
        {
            OrderName = 1;
        }
        else
        {
            OrderName = 0;
        }
    }

    /// <summary>
    /// Loads inbound types on a worker thread and fills the collection on the UI thread through the
    /// dispatcher. An empty or null result leaves InTypeList empty and SelectedItem unchanged.
    /// </summary>
    private void FillComBox()
    {
        Task.Run(async () =>
        {
            // A new empty collection is assigned at each Init, so items from an earlier load do
            // not pile up.
            InTypeList = new ObservableCollection<ComboxItemModel>();
            InvOperateDictReq invOperateDictReq = new InvOperateDictReq
            {
                InvFlag = 2,
                BusinessMode = 2
            };
            var stockList = await _productStockService.GetOperateDict(invOperateDictReq);
            if (stockList != null && stockList.DataList.Count > 0)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    foreach (var item in stockList.DataList)
                    {
                        InTypeList.Add(new ComboxItemModel { Id = !string.IsNullOrEmpty(item.OperateType) ? item.OperateType : item.BusinessType?.ToString(), Name = item.OperateName });
                    }
                    // Goes through the SelectedItem setter, so InTypeSelectChanged also runs for
                    // the first entry.
                    SelectedItem = InTypeList[0];
                });
            }
        });
    }

    /// <summary>
    /// 该入库类型是否需要弹框填写内容，提供重复调用
    /// </summary>
    public bool OrtherViewCheck()
    {
        // Returns true when no type is chosen yet, or after opening the reason view for the
        // "other" type. False means the chosen type needs no extra input.
        if (SelectedItem == null) return true;
        if (BusinessHelper.OrtherType(SelectedItem.Id))
        {
            ShowOrtherView();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Opens the type view with all inbound types and the current reason. TypeSelectCallBack
    /// receives the user's choice.
    /// </summary>
    private void ShowOrtherView()
    {
        NavigationParameters parameters = new();
        TypeSelectedPara typeSelectedPara = new()
        {
            Items = InTypeList.ToList(),
            Reason = ortherReson,
            Placeholder = "请输入10字以内的入库类型",
            Title = "选择入库类型"
        };
        parameters.Add("para", typeSelectedPara);
        TypeSelectedViewModel.CallBack = TypeSelectCallBack;
        _navRegionManager.NavProductRegion("MaskHost", "", "TypeSelectedView", "", "", parameters);
    }

    private void InTypeSelectChanged(ComboxItemModel newComboxItem, ComboxItemModel oldComboxItem)
    {
        if (newComboxItem == null)
        {
            return;
        }

        if (BusinessHelper.OrtherType(newComboxItem.Id))
        {
            // Without a reason, the old selection is put back at ContextIdle, after this setter
            // has finished. The "other" type then becomes selected only through
            // TypeSelectCallBack.
            if (string.IsNullOrEmpty(ortherReson))
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, () =>
                {
                    //stackpanel联动combobox会死循环，所以用delay解决
                    Task.Delay(5).Wait();
                    SelectedItem = oldComboxItem;
                });
            }
            // The view opens on every switch to the "other" type, so an existing reason can also
            // be edited.
            ShowOrtherView();
        }
    }

    private void TypeSelectCallBack(ComboxItemModel comboxItem, string reason)
    {
        if (BusinessHelper.OrtherType(comboxItem.Id))
        {
            ortherReson = reason;
            // The item is looked up in InTypeList by Id, so the combo gets its own instance even
            // when the view passes back a different object.
            SelectedItem = InTypeList.Where(x => x.Id == comboxItem.Id).FirstOrDefault();
        }
        else
        {
            SelectedItem = comboxItem;
        }
    }

    /// <summary>
    /// Called by CaleType and by each row through AllPriceCallBack. For example, selected
    /// quantities "2" and "1.5" give InInvertoryNumber 3.5.
    /// </summary>
    public void AllPrice()
    {
        var SelectedInfo = BetchInOrOutStockInfos.Where(t => t.IsSelected);
        // Quantities that are empty or not numeric count as 0.
        InInvertoryNumber = SelectedInfo.Sum(t => t.InStockNumber.ToDecimal());
        // The sum of the selected rows' purchase subtotals, formatted through TostringFormat
        // before it is stored as text.
        TotalPrice = (SelectedInfo.Sum(t => t.PurPriceSubtotal)).TostringFormat();
    }

    #endregion

    /// <summary>
    /// Hangs or retrieves depending on OrderName. A new instance on every read, so setters that
    /// raise this name refresh the button binding.
    /// </summary>
    public DelegateCommand OrderCommand => new DelegateCommand(OrderMethod);

    /// <summary>
    /// 1 while the list is empty and retrieving is offered, 0 once rows exist and hanging is
    /// offered. CaleType keeps it in step, and OnGetOrder sets 0 directly.
    /// </summary>
    private int _orderName = 1;

    public int OrderName
    {
        get => _orderName;
        set
        {
            if (_orderName == value) return;
            _orderName = value;
            OnPropertyChanged(nameof(OrderCommand));
            OnPropertyChanged(nameof(OrderName));
        }
    }

    /// <summary>
    /// Count of hung orders shown on the badge. InitOrder updates it only when at least one order
    /// exists, so it keeps its last value when none remain.
    /// </summary>
    private string _orderNumb;

    public string OrderNumb
    {
        get => _orderNumb;
        set
        {
            if (string.Equals(_orderNumb, value, StringComparison.Ordinal)) return;
            _orderNumb = value;
            OnPropertyChanged(nameof(OrderNumb));
        }
    }
    /// <summary>
    /// Shows the badge. It is true exactly when hung orders exist.
    /// </summary>
    private bool _isShowNumb;

    public bool IsShowNumb
    {
        get => _isShowNumb;
        set
        {
            if (_isShowNumb == value) return;
            _isShowNumb = value;
            OnPropertyChanged(nameof(IsShowNumb));
        }
    }

    /// <summary>
    /// Hung orders loaded from the order service, each carrying the service record's Id.
    /// </summary>
    private List<BatchOrderBase<List<BetchInOrOutStockInfo>>> _allOrder = new List<BatchOrderBase<List<BetchInOrOutStockInfo>>>();

    public List<BatchOrderBase<List<BetchInOrOutStockInfo>>> AllOrder
    {
        get => _allOrder;
        set
        {
            if (Equals(_allOrder, value)) return;
            _allOrder = value;
            OnPropertyChanged(nameof(CheckCommand));
            OnPropertyChanged(nameof(CheckRollCommand));
            OnPropertyChanged(nameof(OrderCommand));
            OnPropertyChanged(nameof(AllOrder));
        }
    }

    /// <summary>
    /// Rebuilds AllOrder from the stored RockOrder entries. It runs on arrival, after hanging,
    /// after deleting and after retrieving.
    /// </summary>
    private void InitOrder()
    {
        AllOrder.Clear();
        var dtos = _productOrderService.GetAllOrder(OrderEnum.RockOrder);
        if (dtos != null && dtos.Count > 0)
        {
            OrderNumb = dtos.Count().ToString();
            IsShowNumb = true;
            foreach (ProductOrderDto item in dtos)
            {
                // The stored JSON holds the whole order. The record's own Id overrides any Id in
                // the JSON because retrieving and deleting use the record Id.
                var data = JsonConvert.DeserializeObject<BatchOrderBase<List<BetchInOrOutStockInfo>>>(item.Value);
                data.Id = item.Id;
                AllOrder.Add(data);
            }
        }
        else
        {
            IsShowNumb = false;
        }
    }

    private void OrderMethod()
    {
        // Hanging saves every row, selected or not, with the totals of the selected rows and the
        // current time, then empties the list.
        if (OrderName == 0)
        {
            BatchOrderBase<List<BetchInOrOutStockInfo>> order = new BatchOrderBase<List<BetchInOrOutStockInfo>>();
            order.CreateUserName = Global.UserInfo.merchantName;
            order.Numb = InInvertoryNumber;
            order.TotalPrice = TotalPrice;
            order.Data = BetchInOrOutStockInfos.ToList();
            order.CreateDateTime = DateTime.Now;
            _productOrderService.Registration(OrderEnum.RockOrder, JsonConvert.SerializeObject(order));
            BetchInOrOutStockInfos.Clear();
            CaleType();
            InitOrder();
        }
        else
        {
            if (AllOrder.Count <= 0)
            {
                Toast.Show("暂无可取单", MessageBoxImage.None);
                return;
            }

            // With exactly one hung order it is restored at once without opening the picker.
            if (AllOrder.Count == 1)
            {
                OnGetOrder(AllOrder[0].Id);
                return;
            }

            List<ShowPosOrderItem> orderItems = new();
            foreach (BatchOrderBase<List<BetchInOrOutStockInfo>> item in AllOrder)
            {
                var model = new ShowPosOrderItem();
                model.Id = item.Id;
                model.Date = item.CreateDateTime.ToString();
                model.Person = item.CreateUserName;
                model.TotalCount = item.Numb;
                model.TotalPrice = item.TotalPrice;
                model.OrderItems = new List<OrderItem>();
                // Counts every row in the order, whatever its selection, capped at 4.
                int count = item.Data.Select(t => t.IsSelected).Count();
                count = Math.Min(count, 4);
                for (int i = 0; i < count; i++)
                {
                    var orderItem = item.Data[i];
                    // The first three rows are listed by name and quantity. A fourth slot, present
                    // only when the order has more than three rows, shows an ellipsis.
                    if (i < 3)
                    {
                        model.OrderItems.Add(new OrderItem()
                        {
                            Name = orderItem.ProductName,
                            Count = orderItem.InStockNumber,
                            EllipsisVisibility = Visibility.Collapsed
                        });
                    }
                    else
                    {
                        model.OrderItems.Add(new OrderItem()
                        {
                            Name = "...",
                            EllipsisVisibility = Visibility.Visible
                        });
                    }
                }

                // An order with a single preview line hides its total line in the picker.
                if (model.OrderItems.Count == 1)
                {
                    model.TotalVisibility = Visibility.Collapsed;
                }

                orderItems.Add(model);
            }

            NavigationParameters navParam = new() { { "Orders", orderItems } };
            _navRegionManager.NavProductRegion("MaskHost", "取单", "ProductGetOrderView", "", "", navParam);
        }
    }

    /// <summary>
    /// Removes the stored order through PickUpOrder and reloads AllOrder. The picker calls it via
    /// the static callback set in OnNavigatedTo.
    /// </summary>
    private void OnDelectOrder(long obj)
    {
        _productOrderService.PickUpOrder(obj);
        InitOrder();
    }

    /// <summary>
    /// Clears all stored RockOrder entries and reloads, which leaves AllOrder empty and hides the
    /// badge.
    /// </summary>
    private void OnDelectAllOrder()
    {
        _productOrderService.ClearUpOrder(OrderEnum.RockOrder);
        InitOrder();
    }

    /// <summary>
    /// Restores a hung order into the current list. Current rows are kept, and restored rows are
    /// appended.
    /// </summary>
    private void OnGetOrder(long obj)
    {
        OrderName = 0;
        var order = AllOrder.FirstOrDefault(t => t.Id == obj);
        // Current product data is fetched by spec id, so restored rows get fresh stock and prices
        // but keep the saved quantity, purchase price, date and selection. Products the service no
        // longer returns are not restored.
        var products = _productService.QueryProductByIds(order.Data.Select(t => t.SpcId));
        LoadingWindowHelper.ShowLoading("");
        try
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, () =>
            {
                foreach (SelectProductModelDto item in products)
                {
                    // Each returned product is expected to match a saved row by spec id. The match
                    // supplies the saved values below.
                    var orderItem = order.Data.FirstOrDefault(t => t.SpcId == item.SpecId);
                    BetchInOrOutStockInfo model = new BetchInOrOutStockInfo
                    {
                        Id = item.Id,
                        ProductName = item.pName,
                        SpcId = item.SpecId,
                        CurrentStock = item.invQuantity,
                        Price = item.SalePrice,
                        AvgPurchasePrice = item.AvgPurchasePrice,
                        LastPurchasePrice = item.LastPurchasePrice,
                        UnitName = item.puName,
                        CoverImageAddress = item.CoverImageAddress,
                        BarCode = item.BarCode,
                        WeightWay = (int)item.WeightWay,
                        IsSelected = orderItem.IsSelected,
                        AllPriceCallBack = AllPrice
                    };
                    model.InStockNumber = orderItem.InStockNumber;
                    model.PurPrice = orderItem.PurPrice;
                    model.DateOfManufacture = orderItem.DateOfManufacture;
                    // A saved date later than the DateTime default marks the row as dated. An
                    // unset date stays hidden.
                    if (model.DateOfManufacture > new DateTime(1, 1, 1))
                    {
                        model.IsShowDate = true;
                    }
                    BetchInOrOutStockInfos.Add(model);
                }
            }).Completed += (sender, e) =>
            {
                RefshSelectState();
                CaleType();
                LoadingWindowHelper.CloseLoading();
            };
            //异步会导致pendingOrder未消除
            _productOrderService.PickUpOrder(obj);
            InitOrder();
        }
        catch (Exception e)
        {
            LoadingWindowHelper.CloseLoading();
            _logger.Error($@"入库取单异常：{e}");
        }
    }

    /// <summary>
    /// Tells the shell there is unsaved work whenever any row is present.
    /// </summary>
    public bool NeedHangOrder()
    {
        return BetchInOrOutStockInfos.Count > 0;
    }

    /// <summary>
    /// OrderMethod hangs only while OrderName is 0, which CaleType sets whenever the list has rows,
    /// so this saves the list as a new order.
    /// </summary>
    public void HangOrder()
    {
        OrderMethod();
    }
}
#endregion
