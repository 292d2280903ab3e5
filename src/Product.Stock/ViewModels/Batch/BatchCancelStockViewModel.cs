/*
 * Runs a batch waste screen. The user collects product rows from a picker dialog, from barcode
 * scans or from quick-created products, sets a quantity and batch on each row, picks a waste type
 * and submits the selected rows in one request. Handlers that
 * BatchCancelStockInfos_CollectionChanged attaches to each row pass row edits back, and
 * ComputeTotal, CaleType and ChangeAllChecked then bring the totals, the hang/retrieve mode and
 * the select-all box into line with the rows. OnNavigatedTo has to run first: it builds a fresh
 * row collection, hooks its events, subscribes to scans and loads the waste types and hung orders,
 * and OnNavigatedFrom unhooks them. The list can also be hung as a JSON order and restored later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Core.Interfaces.Stock;
using Product.Infrastructure.Enums;
using Product.Infrastructure.Extensions;
using Newtonsoft.Json;
using Product.Infrastructure.Utils;
using Product.Main.Behavior;
using Product.Main.ViewModel;
using Product.Model;
using Product.Model.Response;
using Product.Model.Stock;
using Product.Print;
using Product.Stock.Business;
using Product.Stock.Model;
using Product.Stock.ViewModels.Common;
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
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using NLog;

namespace Product.Stock.ViewModels.Batch
{
    /// <summary>
    /// INavigationAware lets Prism call OnNavigatedTo and OnNavigatedFrom around each visit.
    /// IHangOrder lets the host ask whether rows are pending (NeedHangOrder) and park them
    /// (HangOrder).
    /// </summary>
    public class BatchCancelStockViewModel : ProductBaseViewModel, INavigationAware,IHangOrder
    {
        /// <summary>
        /// These are the rows on screen. OnNavigatedTo replaces this collection with a new one on
        /// every visit, so rows do not survive leaving the view and coming back.
        /// </summary>
        private ObservableCollection<BatchCancelStockInfo> batchCancelStockInfos = new ObservableCollection<BatchCancelStockInfo>();
        public ObservableCollection<BatchCancelStockInfo> BatchCancelStockInfos
        {
            get => batchCancelStockInfos;
            set
            {
                if (Equals(batchCancelStockInfos, value))
                    return;
                batchCancelStockInfos = value;
                base.OnPropertyChanged(nameof(BatchCancelStockInfos));
            }
        }

        private readonly IProductStockService _productStockService;

        private readonly IProductStockList _productStockList;

        private readonly IDialogService _dialogService;

        private readonly INavRegionManager _navRegionManager;

        private readonly IEventAggregator _eventAggregator;

        private readonly IProductOrderService _productOrderService;

        private readonly IProductService _productService;

        private readonly IProductAdd _productAddService;

        private readonly ILeftNavigation _leftNavigation;

        private readonly ILogger _logger;

        /// <summary>
        /// Holds the free-text reason entered for an "other" waste type. It is sent as wasteMemo
        /// only when that type is selected, and Init clears it after each successful submit.
        /// </summary>
        private string ortherReson;

        /// <summary>
        /// While true, Item_PropertyChanged skips recalculation, so bulk changes from the product
        /// picker recalculate once in the dispatcher Completed handler rather than once per row.
        /// </summary>
        private bool isLoadListData;

        /// <summary>
        /// One-shot flag set by ChangeAllChecked. It tells the IsAllChecked setter to update only
        /// the header box and leave the rows' selection as it is.
        /// </summary>
        private bool notChangeDetailChecked;

        private ObservableCollection<ComboxItemModel> cancelTypeList;
        public ObservableCollection<ComboxItemModel> CancelTypeList
        {
            get => cancelTypeList;
            set
            {
                if (Equals(cancelTypeList, value))
                    return;
                cancelTypeList = value;
                base.OnPropertyChanged(nameof(CancelTypeList));
            }
        }

        private ComboxItemModel _selectedCancelStockType;
        public ComboxItemModel SelectedCancelStockType
        {
            get => _selectedCancelStockType;
            set
            {
                if (Equals(_selectedCancelStockType, value))
                    return;
                // TypeSelectChanged runs before the new value is stored, so it receives both the
                // new and the previous selection and can schedule a switch back to the previous
                // one.
                TypeSelectChanged(value, _selectedCancelStockType);
                SetProperty(ref _selectedCancelStockType, value);
            }
        }

        private bool _isAllChecked;
        public bool IsAllChecked
        {
            get => _isAllChecked;
            set
            {
                if (_isAllChecked == value)
                    return;
                SetProperty(ref _isAllChecked, value);
                // The box changed because a row changed (via ChangeAllChecked), not because the
                // user clicked it. Skipping here keeps the other rows as they are; without this,
                // unchecking one row would uncheck them all.
                if (notChangeDetailChecked)
                {
                    notChangeDetailChecked = false;
                    return;
                }

                // Iterates over a ToList copy, and each row's IsSelected change fires
                // Item_PropertyChanged, which recomputes the totals row by row.
                if (BatchCancelStockInfos.IsNotNullAndEmpty())
                    BatchCancelStockInfos.ToList().ForEach(x => { x.IsSelected = value; });
            }
        }

        private int totalKind;
        public int TotalKind
        {
            get => totalKind;
            set
            {
                if (totalKind == value)
                    return;
                totalKind = value;
                base.OnPropertyChanged(nameof(TotalKind));
            }
        }

        private string totalNum;
        public string TotalNum
        {
            get => totalNum;
            set
            {
                if (string.Equals(totalNum, value, StringComparison.Ordinal))
                    return;
                totalNum = value;
                base.OnPropertyChanged(nameof(TotalNum));
            }
        }

        /// <summary>
        /// 0 means OrderMethod hangs the current rows; 1 means it retrieves a hung order. It starts
        /// at 1 because the list starts empty.
        /// </summary>
        private int orderName = 1;
        public int OrderName
        {
            get => orderName;
            set
            {
                if (orderName == value)
                    return;
                orderName = value;
                base.OnPropertyChanged(nameof(OrderName));
            }
        }

        private bool isShowNumb;
        public bool IsShowNumb
        {
            get => isShowNumb;
            set
            {
                if (isShowNumb == value)
                    return;
                isShowNumb = value;
                base.OnPropertyChanged(nameof(IsShowNumb));
            }
        }

        private string orderNumb;
        public string OrderNumb
        {
            get => orderNumb;
            set
            {
                if (string.Equals(orderNumb, value, StringComparison.Ordinal))
                    return;
                orderNumb = value;
                base.OnPropertyChanged(nameof(OrderNumb));
            }
        }

        /// <summary>
        /// Deserialized hung orders of the BatchWaste kind. InitOrder rebuilds this list from the
        /// order service after every change.
        /// </summary>
        private List<BatchOrderBase<List<BatchCancelStockInfo>>> allOrder = new List<BatchOrderBase<List<BatchCancelStockInfo>>>();
        public List<BatchOrderBase<List<BatchCancelStockInfo>>> AllOrder
        {
            get => allOrder;
            set
            {
                if (Equals(allOrder, value))
                    return;
                allOrder = value;
                OnPropertyChanged(nameof(AllOrder));
            }
        }

        private string totalMoney;
        public string TotalMoney
        {
            get => totalMoney;
            set
            {
                if (string.Equals(totalMoney, value, StringComparison.Ordinal))
                    return;
                totalMoney = value;
                OnPropertyChanged(nameof(TotalMoney));
            }
        }

        private ICommand selectedProductCommand;
        public ICommand SelectedProductCommand
        {
            get => selectedProductCommand;
            set
            {
                if (Equals(selectedProductCommand, value))
                    return;
                selectedProductCommand = value;
                OnPropertyChanged(nameof(SelectedProductCommand));
            }
        }

        private ICommand batchSelectedClickCmd;
        public ICommand BatchSelectedClickCmd
        {
            get => batchSelectedClickCmd;
            set
            {
                if (Equals(batchSelectedClickCmd, value))
                    return;
                batchSelectedClickCmd = value;
                OnPropertyChanged(nameof(BatchSelectedClickCmd));
            }
        }

        private ICommand deleteCommand;
        public ICommand DeleteCommand
        {
            get => deleteCommand;
            set
            {
                if (Equals(deleteCommand, value))
                    return;
                deleteCommand = value;
                OnPropertyChanged(nameof(DeleteCommand));
            }
        }

        private ICommand confirmCommand;
        public ICommand ConfirmCommand
        {
            get => confirmCommand;
            set
            {
                if (Equals(confirmCommand, value))
                    return;
                confirmCommand = value;
                OnPropertyChanged(nameof(ConfirmCommand));
            }
        }

        private ICommand orderCommand;
        public ICommand OrderCommand
        {
            get => orderCommand;
            set
            {
                if (Equals(orderCommand, value))
                    return;
                orderCommand = value;
                OnPropertyChanged(nameof(OrderCommand));
            }
        }

        private ICommand cancelStockRecordCommand;
        public ICommand CancelStockRecordCommand
        {
            get => cancelStockRecordCommand;
            set
            {
                if (Equals(cancelStockRecordCommand, value))
                    return;
                cancelStockRecordCommand = value;
                OnPropertyChanged(nameof(CancelStockRecordCommand));
            }
        }

        private ICommand keyBoradCommand;
        public ICommand KeyBoradCommand
        {
            get => keyBoradCommand;
            set
            {
                if (Equals(keyBoradCommand, value))
                    return;
                keyBoradCommand = value;
                OnPropertyChanged(nameof(KeyBoradCommand));
            }
        }

        /// <summary>
        /// Toggles the IsSelected of the clicked row. A new command instance is returned on each
        /// read of the property.
        /// </summary>
        public DelegateCommand<object> CheckRollCommand => new DelegateCommand<object>(CheckRollProduct);

        public BatchCancelStockViewModel(IProductStockService productStockService, IProductOrderService productOrderService, IProductStockList productStockList,
            IEventAggregator eventAggregator, IProductService productService, ILeftNavigation leftNavigation, IDialogService dialogService,
            IProductAdd productAddService, ILogger logger, INavRegionManager navRegionManager)
        {
            _productStockService = productStockService;
            _dialogService = dialogService;
            _navRegionManager = navRegionManager;
            _eventAggregator = eventAggregator;
            _logger = logger;
            _leftNavigation = leftNavigation;
            _productAddService = productAddService;
            _productService = productService;
            _productStockList = productStockList;
            _productOrderService = productOrderService;
            // Commands must exist before the view binds to them, so they are created in the
            // constructor.
            InitCommand();
            // The logout and inventory subscriptions last for the view model's lifetime. The scan
            // subscription, by contrast, is added and removed on each navigation.
            _eventAggregator.GetEvent<LoginOutEvent>().Subscribe(OnLoginOut);
            _eventAggregator.GetEvent<UpdataInventoryInfoEvent>().Subscribe(OnUpdataInventoryInfo);
        }

        private void OnLoginOut()
        {
            BatchCancelStockInfos.Clear();
        }
        
        private void OnUpdataInventoryInfo(object infoReqs)
        {
            // Only a List<InventoryInfoReq> payload is handled; any other payload type is ignored.
            if (!(infoReqs is List<InventoryInfoReq> lst))
                return;
            
            if (lst.IsNullOrEmpty() || BatchCancelStockInfos.IsNullOrEmpty())
                return;
            
            // For each pushed stock record, the row with the same spec id gets its stock quantity
            // and both purchase prices refreshed. Records with no matching row are skipped, and
            // PurchasePrice itself is not recomputed here.
            Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
            {
                foreach ( var item in lst)
                {
                    var info = BatchCancelStockInfos.Where(x => x.SpcId == item.ProductSpecId).FirstOrDefault();
                    if (info is not null)
                    {
                        info.invQuantity = item.InvQuantity.ToDecimal();
                        info.AvgPurchasePrice=item.AvgPurchasePrice.ToDecimal();
                        info.LastPurchasePrice=item.LastPurchasePrice.ToDecimal();
                    }
                }
            }));
        }

        #region 初始化

        private void Init()
        {
            TotalKind = 0;
            TotalNum = "0";
            TotalMoney = "￥0.00";
            // Rows exist (for example after a partial submit), so the order button acts as hang
            // (0); an empty list makes it retrieve (1).
            if (BatchCancelStockInfos.Count > 0)
            {
                OrderName = 0;
            }
            else
            {
                OrderName = 1;
            }
            // GetStockType returns at its first await, so ortherReson is cleared before the loaded
            // types select their first entry.
            GetStockType();
            ortherReson = "";
        }

        public bool OrtherViewCheck()
        {
            // Returns true when no type is chosen, or when the chosen type is the "other" kind, in
            // which case the reason entry view is opened. Returns false for an ordinary type.
            if (SelectedCancelStockType == null)
                return true;
            if (BusinessHelper.OrtherType(SelectedCancelStockType.Id))
            {
                ShowOrtherView();
                return true;
            }

            return false;
        }

        private void ShowOrtherView()
        {
            NavigationParameters dicPara = new NavigationParameters();
            TypeSelectedPara paras = new TypeSelectedPara();
            // The overlay gets the whole type list and the current reason, so it can show the
            // previous reason for editing.
            paras.Items = CancelTypeList.ToList();
            paras.Reason = ortherReson;
            paras.Placeholder = "请输入10字以内的废弃类型";
            paras.Title = "选择废弃类型";
            dicPara.Add("para", paras);
            // The callback is static on TypeSelectedViewModel, so the most recent caller's
            // TypeSelectCallBack receives the result.
            TypeSelectedViewModel.CallBack = TypeSelectCallBack;
            _navRegionManager.NavProductRegion("MaskHost", "", "TypeSelectedView", "", "", dicPara);
        }

        private void TypeSelectChanged(ComboxItemModel newComboxItem, ComboxItemModel oldComboxItem)
        {
            // A null selection, such as the switch back to a null previous value, does nothing.
            if (newComboxItem is null)
                return;

            if (BusinessHelper.OrtherType(newComboxItem.Id))
            {
                // There is no reason yet, so the switch to "other" is undone once the UI is idle.
                // The switch back runs after this setter has stored the new value; the reason
                // view's callback sets the final selection.
                if (string.IsNullOrEmpty(ortherReson))
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                    {
                        Task.Delay(30).Wait();
                        SelectedCancelStockType = oldComboxItem;
                    }));
                }

                // The reason entry overlay opens on every switch to "other", including when a
                // reason already exists.
                ShowOrtherView();
            }
        }

        private void TypeSelectCallBack(ComboxItemModel comboxItem, string reason)
        {
            // For "other", the reason is stored first, so the setter's TypeSelectChanged finds a
            // non-empty reason and does not schedule a switch back.
            if (BusinessHelper.OrtherType(comboxItem.Id))
            {
                ortherReson = reason;
                // Selects the matching instance from CancelTypeList rather than the one passed
                // back, so the combo box gets an item from its own list.
                SelectedCancelStockType = CancelTypeList.Where(x => x.Id == comboxItem.Id).FirstOrDefault();
            }
            else
            {
                SelectedCancelStockType = comboxItem;
            }
        }

        private async void GetStockType()
        {
            // async void: the caller continues before the types arrive, and an exception from the
            // service is not observed by Init.
            var lst = await _productStockService.GetStockType(WarehouseBussnissType.CancelStock);
            // The list is replaced before the result is checked, so an empty or null result leaves
            // an empty type list and the previous selection unchanged.
            CancelTypeList = new ObservableCollection<ComboxItemModel>();
            if (lst.IsNotNullAndEmpty())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    foreach (var item in lst)
                    {
                        // Id takes OperateType when present, otherwise the BusinessType text;
                        // BusinessHelper.OrtherType later tests this Id.
                        CancelTypeList.Add(new ComboxItemModel()
                        {
                            Id = !string.IsNullOrEmpty(item.OperateType) ? item.OperateType : item.BusinessType?.ToString(),
                            Name = item.OperateName
                        });
                    }

                    // The first type is selected through the setter, so if it is the "other" kind,
                    // TypeSelectChanged opens the reason view.
                    SelectedCancelStockType = CancelTypeList[0];
                });
            }
        }

        #endregion

        #region 初始化命令

        private void InitCommand()
        {
            SelectedProductCommand = new DelegateCommand(SelectedProductMethod);
            BatchSelectedClickCmd = new DelegateCommand<BatchCancelStockInfo>(BatchSelectedClickMethod);
            DeleteCommand = new DelegateCommand<BatchCancelStockInfo>(DeleteMethod);
            ConfirmCommand = new DelegateCommand(ConfirmMethod);
            OrderCommand = new DelegateCommand(OrderMethod);
            CancelStockRecordCommand = new DelegateCommand(CancelStockRecord);
            KeyBoradCommand = new DelegateCommand<object>(KeyBoradMethod);
        }

        #endregion

        private void CheckRollProduct(object obj)
        {
            // Ignores command parameters that are not rows.
            if (!(obj is BatchCancelStockInfo batchInfo))
                return;
            batchInfo.IsSelected = !batchInfo.IsSelected;
        }

        private void KeyBoradMethod(object sender)
        {
            // Opens the on-screen number pad for the sending control without moving focus to it.
            NumberKeyBoardBehavior.ShowNumKeyBoardWithOutFocus(sender);
        }

        private void DeleteMethod(BatchCancelStockInfo info)
        {
            // After a row is removed, the select-all box, totals and order mode are recomputed,
            // since the removed row may have been the only unselected one or the last row.
            if (info is null || BatchCancelStockInfos == null)
                return;
            BatchCancelStockInfos?.Remove(info);
            ChangeAllChecked();
            ComputeTotal();
            CaleType();
        }

        private void BatchSelectedClickMethod(BatchCancelStockInfo info)
        {
            if (info is null)
                return;
            // The batch picker gets the row's spec id, current batch, entered quantity and current
            // stock. It returns the chosen batch together with the spec id, which is used to find
            // the row again.
            DialogParameters dicPara = new DialogParameters();
            dicPara.Add("SpecId", info.SpcId);
            dicPara.Add("Batch", info.Batch);
            dicPara.Add("Num", info.InStockNumber);
            dicPara.Add("Total", info.CurrentStock);
            _dialogService.ShowDialog("BatchSelectedView", dicPara, OnBatchCallback);
        }

        private void OnBatchCallback(IDialogResult result)
        {
            if (result is null)
                return;
            // Only OK with a batch applies a change. The row is found again by spec id because the
            // dialog returns ids, not the row object.
            if (result.Result == ButtonResult.OK)
            {
                var batch = result.Parameters.GetValue<QueryBatchList_InventoryBatch>("Batch");
                if (batch is null)
                    return;
                var specId = result.Parameters.GetValue<long>("SpecId");
                var info = BatchCancelStockInfos.Where(x => x.SpcId == specId).FirstOrDefault();
                if (info is null)
                    return;
                info.Batch = batch;
                // For the first-in-first-out placeholder batch, the residual equals the whole
                // stock, and the price follows the cache's SalePriceMode (1 = last purchase price,
                // otherwise average). For a real batch, its own purchase price is used; for
                // example, 12.5 becomes "12.5000".
                if (info.Batch.batchNo == "先进先出")
                {
                    info.Batch.residualNum = info.invQuantity;
                    if (Global.InventoryCache is not null && Global.InventoryCache.SalePriceMode == 1)
                        info.PurchasePrice = info.LastPurchasePrice.ToString("0.0000");
                    else
                        info.PurchasePrice = info.AvgPurchasePrice.ToString("0.0000");
                }
                else
                    info.PurchasePrice = batch.productPurchasePrice.ToDecimal().ToString("0.0000");
            }
        }

        private void SelectedProductMethod()
        {
            DialogParameters dicPara = new DialogParameters();
            var specIds = new List<long>();
            // Spec ids already on screen are passed so the picker can show them as chosen. The
            // callback treats the returned list as the complete new selection.
            if (BatchCancelStockInfos.IsNotNullAndEmpty())
            {
                foreach (var batchCancelStockInfo in BatchCancelStockInfos)
                {
                    specIds.Add(batchCancelStockInfo.SpcId);
                }
            }

            dicPara.Add("SpecIds", specIds);
            _dialogService.ShowDialog("SelectProductView", dicPara, OnSelectedProductCallback);
        }

        private void OnSelectedProductCallback(IDialogResult result)
        {
            // Cancelling the picker leaves the rows untouched.
            if (result.Result != ButtonResult.OK)
                return;
            List<SelectProductModelDto> product = result.Parameters.GetValue<List<SelectProductModelDto>>("result");
            // OK with nothing chosen clears every row, matching the "complete selection" meaning
            // of the result.
            if (product == null || !product.Any())
            {
                BatchCancelStockInfos.Clear();
                ChangeAllChecked();
                CaleType();
                ComputeTotal();
                return;
            }

            // Suppresses per-row recalculation until the Completed handler below turns it off
            // again.
            isLoadListData = true;
            // Rows whose spec id is no longer chosen are removed, and kept rows keep their edits.
            // For example, with rows A and B and a result of B and C, A is removed, B stays as
            // edited and C is added with defaults.
            BatchCancelStockInfos.RemoveAll(t => product.All(z => z.SpecId != t.SpcId));

            //加载动效
            LoadingWindowHelper.ShowLoading("");
              // New rows are added at ContextIdle, after the loading indicator has had a chance to
              // render. The Completed handler recomputes totals and closes the indicator once the
              // work is done.
              Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                        {
                            try
                            {
                                foreach (var item in product)
                                {
                                    var info = BatchCancelStockInfos.FirstOrDefault(t => t.SpcId == item.SpecId);
                                    if (info is null)
                                    {
                                        BatchCancelStockInfos.Add(TransDto2Info(item));
                                    }
                                }
                             }catch(Exception ex)
                            {
                                LoadingWindowHelper.CloseLoading();
                                _logger.Error("批量废弃异常:" + ex?.ToString());
                            }
                        }))
                .Completed += (sender2, e) =>
                {
                    ChangeAllChecked();
                    CaleType();
                    ComputeTotal();
                    isLoadListData = false;
                    LoadingWindowHelper.CloseLoading();
                 };

           
        }

        private BatchCancelStockInfo TransDto2Info(SelectProductModelDto item)
        {
            // A new row starts selected, with quantity "1", subtotal "0", stock taken from the
            // picker data and no manufacture date.
            var info = new BatchCancelStockInfo()
            {
                IsSelected = true,
                ProductName = item.pName,
                IsCommon = item.pType == 0,
                BarCode = item.BarCode,
                SpcId = item.SpecId,
                ProductId = item.Id,
                InStockNumber = "1",
                LastPurchasePrice = item.LastPurchasePrice,
                AvgPurchasePrice = item.AvgPurchasePrice,
                PurPriceSubtotal = "0",
                DateOfManufacture = null,
                UnitName = item.puName,
                CurrentStock = item.invQuantity,
                WeightWay = (int)item.WeightWay,
                CoverImageAddress = item.CoverImageAddress,
                invQuantity = item.invQuantity,
                FirstInOut = "先进先出",
            };
            
            // Every new row starts on the first-in-first-out placeholder batch, whose residual
            // quantity is the whole stock.
            info.Batch = new QueryBatchList_InventoryBatch
            {
                batchNo = "先进先出",
                residualNum = info.invQuantity
            };

            #region  进货价

            // SalePriceMode 1 uses the last purchase price; any other mode, or no cache, uses the
            // average. The price is formatted to four decimals.
            if (Global.InventoryCache is not null && Global.InventoryCache.SalePriceMode == 1)
                info.PurchasePrice = item.LastPurchasePrice.ToString("0.0000");
            else
                info.PurchasePrice = item.AvgPurchasePrice.ToString("0.0000");

            #endregion
            return info;
        }

        private void BatchCancelStockInfos_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Rows hook into Item_PropertyChanged when added and unhook when removed, so edits to
            // a row update the totals only while the row is on screen.
            if (e.NewItems is not null)
            {
                foreach (var item in e.NewItems)
                {
                    ((BatchCancelStockInfo)item).PropertyChanged += Item_PropertyChanged;
                }
            }

            if (e.OldItems is not null)
            {
                foreach (var item in e.OldItems)
                {
                    ((BatchCancelStockInfo)item).PropertyChanged -= Item_PropertyChanged;
                }
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // During bulk loading, the Completed handler recalculates once instead.
            if (isLoadListData)
                return;
            // A selection change affects the totals, the order mode and the select-all box. A
            // subtotal change affects only the totals.
            if (e.PropertyName == nameof(BatchCancelStockInfo.IsSelected) ||
                e.PropertyName == nameof(BatchCancelStockInfo.PurPriceSubtotal))
            {
                ComputeTotal();
                if (e.PropertyName == nameof(BatchCancelStockInfo.IsSelected))
                {
                    CaleType();
                    ChangeAllChecked();
                }
            }
        }

        private void ChangeAllChecked()
        {
            // An empty collection gives a count of 0 and so counts as "all checked". A null
            // collection gives null, which is not equal to 0, so it counts as not all checked.
            var isAll = BatchCancelStockInfos?.Where(x => !x.IsSelected)?.Count() == 0;
            // The flag is set only when the value will really change; if the value is unchanged,
            // the setter returns early and would never consume the flag.
            if (_isAllChecked ^ isAll)
                notChangeDetailChecked = true;
            IsAllChecked = isAll;
        }

        private void ComputeTotal()
        {
            // Totals cover selected rows only; unselected rows stay on screen but are neither
            // counted nor submitted.
            var result = BatchCancelStockInfos.Where(x => x.IsSelected).ToList();
            if (result.IsNotNullAndEmpty())
            {
                TotalKind = result.Count();
                // Quantities are summed as decimals and shown with up to three decimals; for
                // example, "1.5" and "2" give "3.5".
                TotalNum = result.Sum(x => x.InStockNumber.ToDecimal()).ToString("0.###");
                TotalMoney = result.Sum(x => x.PurPriceSubtotal.ToDecimal()).TostringFormat();
            }
            else
            {
                // With nothing selected, the totals reset to the same defaults that Init uses.
                TotalKind = 0;
                TotalNum = "0";
                TotalMoney = "￥0.00";
            }
        }

        private bool VerifyPara()
        {
            // All() is true for an empty list, so an empty screen is rejected in the same way as
            // one with nothing selected.
            if (BatchCancelStockInfos.All(t => !t.IsSelected))
            {
                Toast.Show("请选择商品", MessageBoxImage.None);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs after the user confirms the summary dialog. IsPrint comes from that dialog.
        /// </summary>
        private async void OnBatchInfoViewCallback(IDialogResult dialogResult)
        {
            if (dialogResult.Result != ButtonResult.OK)
                return;
            // The waste type can be null if loading the types returned nothing.
            if (SelectedCancelStockType is null)
            {
                Toast.Show("请选择废弃类型", MessageBoxImage.None);
                return;
            }
            var isPrint = dialogResult.Parameters.GetValue<bool>("IsPrint");
            var para = new BatchWarehouseCancelPara();
            para.wasteType = SelectedCancelStockType.Id;
            // The free-text reason goes into the request only for the "other" type.
            if (BusinessHelper.OrtherType(SelectedCancelStockType.Id))
            {
                para.wasteMemo = ortherReson;
            }

            para.wasteList = new List<WasteVo>();
            foreach (var info in BatchCancelStockInfos)
            {
                if (info.IsSelected)
                {
                    var item = new WasteVo();
                    item.productId = info.ProductId;
                    item.productSpecId = info.SpcId;
                    // The first-in-first-out placeholder is sent as an empty batch number; a real
                    // batch sends its own number.
                    item.invBatchNo = info.Batch.batchNo == "先进先出" ? "" : info.Batch.batchNo;
                    // The quantity is sent as a decimal, and only for selected rows, in list
                    // order.
                    item.breakageQuantity = info.InStockNumber.ToDecimal();
                    para.wasteList.Add(item);
                }
            }

            //加载动效
            LoadingWindowHelper.ShowLoading("");
            try
            {
                // Any exception from the request is logged, and the finally block closes the
                // loading indicator.
                var productResBase = await _productStockList.BatchWarehouseCancel(para);
                if (productResBase != null && productResBase.Success)
                {
                    foreach (var info in BatchCancelStockInfos)
                    {
                        if (info.IsSelected)
                        { 
                            // Local stock for each submitted row is reduced by its quantity, so
                            // screens reading that store match without reloading.
                            _productStockList.AddInventory(info.SpcId, info.ProductId, -info.InStockNumber.ToDecimal());
                        }
                    }

                    LoadingWindowHelper.CloseLoading();
                    GCUtil.BigDataGC();

                    // Printing happens before the selected rows are removed, because PrintTicket
                    // falls back to the selected rows when the server returns no line items.
                    if (isPrint)
                    {
                        PrintTicket(productResBase.InvWasteListResp);
                    }
                    
                    // Only submitted rows are removed; unselected rows stay for a later submit.
                    BatchCancelStockInfos.RemoveAll(item => item.IsSelected);
                    Toast.Success("商品批量废弃成功");
                    // Init resets the totals, sets the order mode from the remaining rows, reloads
                    // the types and clears the "other" reason.
                    Init();
                }
                else
                {
                    // On failure the rows stay as they are, so the user can retry.
                    Toast.Show("废弃失败：" + productResBase?.Message, MessageBoxImage.None);
                }

                LoadingWindowHelper.CloseLoading();
            }
            catch (Exception ex)
            {
                _logger.Error("批量废弃异常：" + ex?.ToString());
            }
            finally
            {
                LoadingWindowHelper.CloseLoading();
            }
        }

        /// <summary>
        /// detailModel, when given, supplies both the reason and the lines; otherwise both come
        /// from the response as described below.
        /// </summary>
        public void PrintTicket(InvWasteListResp response, InvWasteDetailModel detailModel = null)
        {
            #region Print

            var WasteReason = detailModel == null ? response.wasteReason : detailModel.WasteReason;
            var ticket = new InvWasteTicket()
            {
                TicketType = PrintTicketEnum.WasteMechanism,
                IsReprinting = false,
                StoreName = Global.UserInfo?.user_info?.storeName,
                WasteReason = WasteReason
            };
            
            // When no detail model is given, the ticket lines are the server's line items, or,
            // when the server sends none, the rows still selected on screen. The header figures
            // come from the response.
            if (response is not null && detailModel is null)
            {
                detailModel = new InvWasteDetailModel()
                {
                    Total = response.total.ToDecimal(),
                    TotalPrice = response.totalPrice.ToDecimal(),
                    WasteReason = response.wasteReason,
                    CreateUser = response.createUser,
                    WasteTime = response.wasteTime,
                    WasteNo = response.wasteNo,
                    WasteTypeConvert = response.wasteTypeConvert,
                    WasteSpecies = response.wasteSpecies
                };
                
                foreach (var item in response.wasteList ?? new())
                {
                    detailModel.WasteList.Add(new InvWasteDetailInfo
                    {
                        ProductName = item.productName,
                        WasteQuantity = item.wasteQuantity.ToString(),
                        UnitName = item.unitName,
                        WasteTotalPrice = item.wasteTotalPrice.ToDecimal()
                    });
                }

                foreach (var item in BatchCancelStockInfos)
                {
                    if (item.IsSelected && response.wasteList.IsNullOrEmpty())
                    {
                        detailModel.WasteList.Add(new InvWasteDetailInfo
                        {
                            ProductName = item.ProductName,
                            WasteQuantity = item.InStockNumber,
                            UnitName = item.UnitName,
                            WasteTotalPrice = item.PurPriceSubtotal.ToDecimal()
                        });
                    }
                }
            }

            // BuildPrint_Waste turns the detail model into the ticket's print values.
            ticket.values = BuildPrintData.BuildPrint_Waste(detailModel);
            
            // DoPrint returns a success flag and a message; only a failure shows the message.
            var (ok, msg)= (ModelsPrintManager.Instance.DoPrint(ticket, true));
            if (!ok)
            {
                Toast.Show(msg, MessageBoxImage.None);
            }

            #endregion
        }

        /// <summary>
        /// Submission takes two steps: a summary dialog first, then OnBatchInfoViewCallback
        /// performs the request on OK.
        /// </summary>
        private void ConfirmMethod()
        {
            if (!VerifyPara())
                return;
            DialogParameters dicPara = new DialogParameters();
            // The summary shows the operation kind, the chosen type, the count of selected kinds
            // and the formatted total money.
            dicPara.Add("StoreOpType", FenverelStoreOpType.CancelStock);
            dicPara.Add("Type", SelectedCancelStockType);
            dicPara.Add("InInventory", TotalKind);
            dicPara.Add("TotalPrice", TotalMoney);

            _dialogService.ShowDialog("BatchInfoView", dicPara, OnBatchInfoViewCallback);
        }
        
        /// <summary>
        /// Returning true makes Prism reuse this instance on every navigation to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Unhooks the scanner and the collection handler so a hidden view does not react to scans
        /// or row changes.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {          
            _eventAggregator.GetEvent<ScanBarCodeEvent>().Unsubscribe(OnScanBarCode);
            BatchCancelStockInfos.CollectionChanged -= BatchCancelStockInfos_CollectionChanged;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // When the online check fails, nothing below runs: there is no scan subscription, no
            // new collection and no reload.
            if (!OnlineValidUtil.RequireOnline()) return;
            _eventAggregator.GetEvent<ScanBarCodeEvent>().Subscribe(OnScanBarCode);
            // A fresh collection discards any rows from the previous visit; the handler is
            // attached to the new instance.
            BatchCancelStockInfos= new ObservableCollection<BatchCancelStockInfo>();
            BatchCancelStockInfos.CollectionChanged += BatchCancelStockInfos_CollectionChanged;
            GCUtil.BigDataGC();
            Init();
            InitOrder();
            // These callbacks are static on ProductGetOrderViewModel, so they point at whichever
            // instance navigated here most recently.
            ProductGetOrderViewModel.ResultCallback = OnGetOrder;
            ProductGetOrderViewModel.DelectCallback = OnDelectOrder;
            ProductGetOrderViewModel.DelectAll = OnDelectAllOrder;
            FastAction = FastCallBack;
        }
        

        /// <summary>
        /// Receives the product created in the quick-create view and adds it unless a row with that
        /// spec id already exists.
        /// </summary>
        private void FastCallBack(SelectProductModelDto item)
        {
            var temp = BatchCancelStockInfos.FirstOrDefault(t => t.SpcId == item.SpecId);

            if (temp != null)
                return;

            BatchCancelStockInfos.Add(TransDto2Info(item));

            // The totals and order mode are updated here; the select-all box is not recomputed on
            // this path.
            ComputeTotal();
            CaleType();
        }

        /// <summary>
        /// Scans arrive through a shared event, so they are handled only while the batch waste menu
        /// is active.
        /// </summary>
        private void OnScanBarCode(string obj)
        {
            if (_leftNavigation.GetSelectMenu() != MenuType.BatchWaste)
                return;
            try
            {
                if (string.IsNullOrEmpty(obj))
                    return;
                // A barcode already known locally is added directly as a row.
                if (_productAddService.ExistBarCode(obj))
                {
                    AddFastProduct(obj);
                    return;
                }

                // An unknown 13-character barcode opens quick creation, but only when the
                // fast-record setting is on; other unknown codes are ignored.
                if (ProductSetting.IsFastRecord &&  obj.Length == 13)
                {
                    AddProduct(obj);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("商品废弃扫描", ex);
            }
            // Logged after handling, including after a caught exception; an empty code or a
            // successful match returns earlier and is not logged.
            _logger.Info("商品废弃收到条码：" + obj);
        }

        /// <summary>
        /// first=true inserts the row at the top instead of the end.
        /// </summary>
        private void AddFastProduct(string obj, bool first=false)
        {
            // The name query is filtered to an exact barcode match, so a partial name hit does not
            // add the wrong product.
            var list = _productService.QueryProductByName(obj);
            var info = list.FirstOrDefault(t => t.BarCode == obj);
            if (info is not null)
            {
                var temp = BatchCancelStockInfos.FirstOrDefault(t => t.SpcId == info.SpecId);

                if (temp != null)
                    return;

                // All-checked is evaluated before the add; a new row starts selected, so adding it
                // does not change that state.
                ChangeAllChecked();

                if (first)
                {
                    BatchCancelStockInfos.Insert(0, TransDto2Info(info));
                }
                else
                {
                    BatchCancelStockInfos.Add(TransDto2Info(info));
                }

                CaleType();
                ComputeTotal();
            }
        }

        /// <summary>
        /// Opens quick creation for the scanned barcode and passes FastAction so the new product
        /// comes back into FastCallBack.
        /// </summary>
        public void AddProduct(string barCode)
        {
            var dicPara = new NavigationParameters();
            dicPara.Add(Consts.ProductBarCode, barCode);
            dicPara.Add("Action", FastAction);
            _navRegionManager.NavProductRegion("MaskHost", "快速建档", "FastAddProductView", "", "", dicPara);
        }

        #region 页面传值

        /// <summary>
        /// Set in OnNavigatedTo to FastCallBack and passed to the quick-create view as its "Action"
        /// parameter.
        /// </summary>
        private Action<SelectProductModelDto> fastAction;
        /// <summary>
        /// 快速添加商品事件
        /// </summary>
        private Action<SelectProductModelDto> FastAction
        {
            get => fastAction;
            set
            {
                if (Equals(fastAction, value))
                    return;
                fastAction = value;
                OnPropertyChanged(nameof(FastAction));
            }
        }

        #endregion

        /// <summary>
        /// OrderName follows the row count: an empty list switches the order button to retrieve
        /// (1), and any rows switch it to hang (0).
        /// </summary>
        private void CaleType()
        {
            if (BatchCancelStockInfos.Count == 0)
            {
                OrderName = 1;
            }
            else
            {
                OrderName = 0;
            }

             // The hung-order badge shows only when OrderNumb converts to a positive number.
             IsShowNumb = OrderNumb.ToInt() > 0; 
        }

        /// <summary>
        /// One button serves two purposes: with rows it hangs them, and with none it retrieves.
        /// </summary>
        private void OrderMethod()
        {
            if (OrderName == 0)
            {
                var order = new BatchOrderBase<List<BatchCancelStockInfo>>();
                order.CreateUserName = Global.UserInfo.merchantName;
                order.Numb = TotalNum.ToDecimal();
                order.TotalPrice = TotalMoney;
                // All rows are saved, selected or not, together with their selection, quantity and
                // batch, as JSON under BatchWaste.
                order.Data = BatchCancelStockInfos.ToList();
                order.CreateDateTime = DateTime.Now;
                _productOrderService.Registration(OrderEnum.BatchWaste, JsonConvert.SerializeObject(order));
                BatchCancelStockInfos.Clear();
                CaleType();
                ComputeTotal();
                InitOrder();
            }
            else
            {
                // Retrieve mode with no hung orders just tells the user there is nothing to
                // retrieve.
                if (AllOrder.Count <= 0)
                {
                    Toast.Show("暂无可取单", MessageBoxImage.None);
                    return;
                }
                // A single hung order is loaded directly, without showing the chooser.
                if(AllOrder.Count == 1)
                {
                    OnGetOrder(AllOrder[0].Id);
                    return;
                }

                var result = new List<ShowPosOrderItem>();
                // Each chooser card shows at most four preview lines.
                int Upperlimit = 4;
                foreach (var item in AllOrder)
                {
                    var orderItem = new ShowPosOrderItem();
                    orderItem.Id = item.Id;
                    orderItem.Date = item.CreateDateTime.ToString();
                    orderItem.Person = item.CreateUserName;
                    orderItem.TotalCount = item.Numb;
                    orderItem.TotalPrice = item.TotalPrice;
                    orderItem.OrderItems = new List<OrderItem>();

                    // Select maps each row to a flag without filtering, so this is the row count,
                    // capped at 4. For example, 6 rows give 4 slots and 2 rows give 2.
                    int count = item.Data.Select(t => t.IsSelected).Count();
                    count = count < Upperlimit ? count : Upperlimit;
                    for (int i = 0; i < count; i++)
                    {
                        var info = item.Data[i];

                        // Slots 0 to 2 show a name and quantity. Slot 3, which is reached only
                        // when the order has 4 or more rows, becomes an ellipsis line; for
                        // example, rows A to F show A, B, C, "...".
                        if (i < Upperlimit -1)
                        {
                            orderItem.OrderItems.Add(new OrderItem
                            {
                                Name = info.ProductName,
                                Count = info.InStockNumber,
                                EllipsisVisibility = Visibility.Collapsed
                            });
                        }
                        else
                        {
                            orderItem.OrderItems.Add(new OrderItem
                            {
                                Name = "...",
                                EllipsisVisibility = Visibility.Visible
                            });
                        }
                    }

                    // A card with a single preview line hides its total section.
                    if (orderItem.OrderItems.Count == 1)
                    {
                        orderItem.TotalVisibility = Visibility.Collapsed;
                    }

                    result.Add(orderItem);
                }
                var dicPara = new NavigationParameters();
                dicPara.Add("Orders", result);
                _navRegionManager.NavProductRegion("MaskHost", "取单", "ProductGetOrderView", "", "", dicPara);
            }
        }

        /// <summary>
        /// Rebuilds AllOrder and the badge from the order service. Each stored entry is JSON
        /// produced by OrderMethod.
        /// </summary>
        private void InitOrder()
        {
            AllOrder.Clear();
            var orders = _productOrderService.GetAllOrder(OrderEnum.BatchWaste);
            if (orders != null && orders.Count > 0)
            {
                // The badge shows the number of hung orders; an empty string hides it.
                OrderNumb = orders.Count().ToString();
                IsShowNumb = true;
                foreach (var item in orders)
                {
                    var success = JsonConvert.DeserializeObject<BatchOrderBase<List<BatchCancelStockInfo>>>(item.Value);
                    // The stored entry's Id replaces any Id inside the JSON, since OnGetOrder and
                    // the deletion callbacks look orders up by this Id.
                    success.Id = item.Id;
                    
                    AllOrder.Add(success);
                }
            }
            else
            {
                IsShowNumb = false;
                OrderNumb = "";
            }
        }

        /// <summary>
        /// Drops every hung BatchWaste order and then refreshes the badge and cache.
        /// </summary>
        private void OnDelectAllOrder()
        {
            _productOrderService.ClearUpOrder(OrderEnum.BatchWaste);
            InitOrder();
        }

        /// <summary>
        /// Passes the id to PickUpOrder, the same call used after retrieving an order, then reloads
        /// the cache.
        /// </summary>
        private void OnDelectOrder(long obj)
        {
            _productOrderService.PickUpOrder(obj);
            InitOrder();
        }

        /// <summary>
        /// Restores a hung order. The rows are appended to the current list, and the mode is set to
        /// hang because rows will exist.
        /// </summary>
        private void OnGetOrder(long obj)
        {
            OrderName = 0;
            var order = AllOrder.FirstOrDefault(t => t.Id == obj);
            // Product data is re-read by spec id, so names, stock and prices are current rather
            // than the values that were saved.
            var products = _productService.QueryProductByIds(order.Data.Select(t => t.SpcId));
            LoadingWindowHelper.ShowLoading("");
            try
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    // The loop runs over the products returned, so a saved row whose product is no
                    // longer found is dropped.
                    foreach (var item in products)
                    {
                        var info = order.Data.FirstOrDefault(t => t.SpcId == item.SpecId);
                        var temp = new BatchCancelStockInfo
                        {
                            ProductId = item.Id,
                            ProductName = item.pName,
                            SpcId = item.SpecId,
                            CurrentStock = item.invQuantity,
                            Price = item.SalePrice,
                            AvgPurchasePrice = item.AvgPurchasePrice,
                            LastPurchasePrice = item.LastPurchasePrice,
                            UnitName = item.puName,
                            CoverImageAddress = item.CoverImageAddress,
                            BarCode = item.BarCode
                        };
                        
                        if (Global.InventoryCache is not null && Global.InventoryCache.SalePriceMode == 1)
                            temp.PurchasePrice = temp.LastPurchasePrice.ToString("0.0000");
                        else
                            temp.PurchasePrice = temp.AvgPurchasePrice.ToString("0.0000");

                        // Only the selection, quantity and batch come from the saved row; the
                        // purchase price is recomputed from current data using the cache's price
                        // mode.
                        temp.IsSelected = info.IsSelected;
                        temp.InStockNumber = info.InStockNumber;
                        temp.Batch = info.Batch;
                        BatchCancelStockInfos.Add(temp);
                    }
                })).Completed += (sender2, e) =>
                {
                    CaleType();
                    ComputeTotal();
                    LoadingWindowHelper.CloseLoading();
                };
                // The order is removed from storage and the cache refreshed at once, before the
                // queued rows are added.
                _productOrderService.PickUpOrder(obj);
                InitOrder();
            }
            catch (Exception ex)
            {
                LoadingWindowHelper.CloseLoading();
                _logger.Error("批量废弃异常：" + ex?.ToString());
            }
        }

        /// <summary>
        /// Opens the records view filtered to the cancel-stock operation type.
        /// </summary>
        public void CancelStockRecord()
        {
            NavigationParameters para = new NavigationParameters();
            para.Add("opType", BusinessTypeEnum.CancelStock1003);
            _navRegionManager.NavProductRegion("MainSecondRegion", "废弃记录", "RecordsView", "", "", para);
        }


        /// <summary>
        /// The host checks this before switching away; any row counts as pending, selected or not.
        /// </summary>
        public bool NeedHangOrder()
        {
            return BatchCancelStockInfos.Count > 0;
        }

        /// <summary>
        /// Delegates to OrderMethod, which hangs the list when OrderName is 0, the value that
        /// CaleType and Init set while rows exist.
        /// </summary>
        public void HangOrder()
        {
            OrderMethod();
        }
    }
}
