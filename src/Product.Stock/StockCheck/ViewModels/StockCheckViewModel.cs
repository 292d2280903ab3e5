/*
 * Runs a stock-check screen where the user builds a list of ProductInventoryDto rows, edits their
 * counted quantity and price, and submits the checked rows as one batch. Rows come from four
 * sources: a scanned barcode, the SelectProductView picker, fast product creation for unknown
 * barcodes, or a condition query from ConditionAddView that is paged through LoadMore. Every row
 * is prepared by ToStockCheckInfo, which wires its Changed callback to DataChanged, so each edit
 * recomputes that row's profit/loss and then the screen totals. ConfirmAsync validates the checked
 * rows and opens BatchInfoView, and OnConfirmCallback then submits them, syncs stock locally,
 * optionally prints, and removes the submitted rows. Navigation brackets the screen's life:
 * OnNavigatedTo subscribes to scans and loads the check types, and OnNavigatedFrom clears the rows
 * and unsubscribes.
 */
using HandyControl.Controls;
using Mapster;
using Microsoft.Win32;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Core.Interfaces.Stock;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Utils;
using Product.Main.Behavior;
using Product.Model;
using Product.Model.Request;
using Product.Model.Response;
using Product.Model.Stock;
using Product.Stock.Business;
using Product.Stock.ViewModels.Common;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using MiveDor.Cashier.Common.CommandBase;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Interface;
using MiveDor.Cashier.Common.PagingBase;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Dtos.Product;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Reflection;
using ButtonResult = Prism.Services.Dialogs.ButtonResult;
using InvCheckListVo = Product.Model.Stock.InvCheckListVo;
using Product.Infrastructure.Enums;
using Product.Print;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Model;
using System.Collections;
using MiveDor.Cashier.Common;
using System.Linq.Expressions;

namespace Product.Stock.StockCheck.ViewModels
{
    /// <summary>
    /// Prism calls the INavigationAware members on entry and exit, and PaginationBase supplies the
    /// PageIndex, PageSize and HasMoreItems used by the condition query paging.
    /// </summary>
    public class StockCheckViewModel : PaginationBase, INavigationAware
    {
        /// <summary>
        /// Set and cleared under _lock so that only one LoadMore call fetches a page at a time.
        /// </summary>
        private bool _isLoading;
        private readonly INavRegionManager _navRegionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly ILogger _logger;
        private readonly ILeftNavigation _leftNavigation;
        protected readonly IProductStockService _productStockService;
        private readonly IDialogService _dialogService;
        protected readonly IProductStockList _productStockList;
        /// <summary>
        /// Reason text returned from TypeSelectedView for the type that BusinessHelper.OrtherType
        /// accepts; it is sent as invCheckMemo, and while it is empty, picking that type from the
        /// combo is reverted.
        /// </summary>
        private string _ortherReson;
        private ObservableCollection<ComboxItemModel> _inTypeList;
        private string _totalProfitLossAmount;
        private decimal _totalProfitLossCount;
        private ComboxItemModel _selectedItem;
        private DelegateCommand _allCheckedCommand;
        private bool _isAllChecked;
        private DelegateCommand _selectedProductCommand;
        private DelegateCommandAsync _confirmCommand;
        private ICommand _delectedCommand;
        private DelegateCommand _stockCheckRecordCommand;
        private DelegateCommand _conditionAddCommand;
        private ICommand _keyBoradCommand;
        /// <summary>
        /// Both values are set from the ConditionAddView result. _conditionType is reused for every
        /// page query, and _totalCount caps how many pages LoadMore will request.
        /// </summary>
        private int _totalCount;
        private ConditionType _conditionType;
        private readonly IProductService _productService;
        /// <summary>
        /// Callback handed to FastAddProductView so a newly created product lands in this list.
        /// </summary>
        private Action<SelectProductModelDto> _fastAction;
        /// <summary>
        /// Initialised here so the list is usable before the first navigation.
        /// </summary>
        private ObservableCollection<ProductInventoryDto> _stockCheckInfoList = new ObservableCollection<ProductInventoryDto>();

        public ObservableCollection<ComboxItemModel> InTypeList
        {
            get => _inTypeList;
            set
            {
                if (Equals(_inTypeList, value))
                {
                    return;
                }

                _inTypeList = value;
                OnPropertyChanged(nameof(InTypeList));
            }
        }

        public string TotalProfitLossAmount
        {
            get => _totalProfitLossAmount;
            set
            {
                if (string.Equals(_totalProfitLossAmount, value, StringComparison.Ordinal))
                {
                    return;
                }

                _totalProfitLossAmount = value;
                OnPropertyChanged(nameof(TotalProfitLossAmount));
            }
        }
        /// <summary>
        /// Default column header; OnNavigatedTo switches it to match the price source chosen by
        /// SalePriceMode.
        /// </summary>
        private string _pruPriceName = "平均进货单价(元)";
        public string PruPriceName
        {
            get => _pruPriceName;
            set
            {
                if (string.Equals(_pruPriceName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _pruPriceName = value;
                OnPropertyChanged(nameof(PruPriceName));
            }
        }

        public decimal TotalProfitLossCount
        {
            get => _totalProfitLossCount;
            set
            {
                if (Equals(_totalProfitLossCount, value))
                {
                    return;
                }

                _totalProfitLossCount = value;
                OnPropertyChanged(nameof(TotalProfitLossCount));
            }
        }

        public ComboxItemModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value))
                {
                    return;
                }

                // Runs before SetProperty so it still receives the previous item as oldComboxItem,
                // which it may need in order to revert the selection.
                InTypeSelectChanged(value, _selectedItem);
                SetProperty(ref _selectedItem, value);
            }
        }

        /// <summary>
        /// Each read builds a new command instance; the StockCheckInfoList setter raises change
        /// notices for both commands so bindings pick them up again.
        /// </summary>
        public DelegateCommand<object> CheckCommand => new DelegateCommand<object>(CheckSingleProduct);
        public DelegateCommand<object> CheckRollCommand => new DelegateCommand<object>(CheckRollProduct);

        public DelegateCommand AllCheckedCommand
        {
            get => _allCheckedCommand;
            set
            {
                if (Equals(_allCheckedCommand, value))
                {
                    return;
                }

                _allCheckedCommand = value;
                OnPropertyChanged(nameof(AllCheckedCommand));
            }
        }

        public bool IsAllChecked
        {
            get => _isAllChecked;
            set
            {
                if (_isAllChecked == value)
                {
                    return;
                }

                _isAllChecked = value;
                OnPropertyChanged(nameof(IsAllChecked));
            }
        }

        public DelegateCommand SelectedProductCommand
        {
            get => _selectedProductCommand;
            set
            {
                if (Equals(_selectedProductCommand, value))
                {
                    return;
                }

                _selectedProductCommand = value;
                OnPropertyChanged(nameof(SelectedProductCommand));
            }
        }

        public DelegateCommandAsync ConfirmCommand
        {
            get => _confirmCommand;
            set
            {
                if (Equals(_confirmCommand, value))
                {
                    return;
                }

                _confirmCommand = value;
                OnPropertyChanged(nameof(ConfirmCommand));
            }
        }

        public ICommand DelectedCommand
        {
            get => _delectedCommand;
            private set
            {
                if (Equals(_delectedCommand, value))
                {
                    return;
                }

                _delectedCommand = value;
                OnPropertyChanged(nameof(DelectedCommand));
            }
        }

        public DelegateCommand StockCheckRecordCommand
        {
            get => _stockCheckRecordCommand;
            private set
            {
                if (Equals(_stockCheckRecordCommand, value))
                {
                    return;
                }

                _stockCheckRecordCommand = value;
                OnPropertyChanged(nameof(StockCheckRecordCommand));
            }
        }

        public DelegateCommand ConditionAddCommand
        {
            get => _conditionAddCommand;
            private set
            {
                if (Equals(_conditionAddCommand, value))
                {
                    return;
                }

                _conditionAddCommand = value;
                OnPropertyChanged(nameof(ConditionAddCommand));
            }
        }

        /// <summary>
        /// A fresh command is built on each read, so overlapping calls are stopped by LoadMore's
        /// own _isLoading guard rather than by command state.
        /// </summary>
        public ICommand LoadMoreCommand => new DelegateCommandAsync(LoadMore);

        public ICommand KeyBoradCommand
        {
            get => _keyBoradCommand;
            set
            {
                if (Equals(_keyBoradCommand, value))
                {
                    return;
                }

                _keyBoradCommand = value;
                OnPropertyChanged(nameof(KeyBoradCommand));
            }
        }

        public ObservableCollection<ProductInventoryDto> StockCheckInfoList
        {
            get => _stockCheckInfoList;
            set
            {
                if (Equals(_stockCheckInfoList, value))
                {
                    return;
                }

                _stockCheckInfoList = value;
                // Raising the command notices together with the list makes bindings that use these
                // commands re-read them when the whole collection is replaced.
                OnPropertyChanged(nameof(CheckCommand));
                OnPropertyChanged(nameof(CheckRollCommand));
                OnPropertyChanged(nameof(StockCheckInfoList));
            }
        }

        public StockCheckViewModel(
            INavRegionManager navRegionManager,
            IEventAggregator eventAggregator,
            ILogger logger,
            ILeftNavigation leftNavigation,
            IDialogService dialogService,
            IProductStockList productStockList,
            IProductStockService productStockService,
            IProductService productService)
        {
            _navRegionManager = navRegionManager;
            _eventAggregator = eventAggregator;
            _logger = logger;
            _leftNavigation = leftNavigation;
            _dialogService = dialogService;
            _productStockService = productStockService;
            _productStockList = productStockList;
            _productService = productService;
            // Typed to ProductInventoryDto, so the bound parameter must be the row that is to be
            // removed.
            DelectedCommand = new DelegateCommand<ProductInventoryDto>(DelectedMethod);
            SelectedProductCommand = new DelegateCommand(SelectedProductMethod);
            ConfirmCommand = new DelegateCommandAsync(ConfirmAsync);
            StockCheckRecordCommand = new DelegateCommand(StockCheckRecord);
            ConditionAddCommand = new DelegateCommand(ConditionAdd);
            AllCheckedCommand = new DelegateCommand(AllChecked);
            KeyBoradCommand = new DelegateCommand<object>(KeyBoradMethod);
            // Subscribed once for the view model's lifetime, unlike ScanBarCodeEvent, which is
            // subscribed and unsubscribed with navigation.
            eventAggregator.GetEvent<StockCheckPrintEvent>().Subscribe(OnPrintEvent);
        }

        /// <summary>
        /// Returns true and does nothing when no type is selected. Returns true after opening the
        /// type selector when the selected type passes BusinessHelper.OrtherType, and false
        /// otherwise.
        /// </summary>
        public bool OrtherViewCheck()
        {
            if (SelectedItem == null)
            {
                return true;
            }

            if (BusinessHelper.OrtherType(SelectedItem.Id))
            {
                ShowOrtherView();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes the current type list and any reason already typed, so the selector reopens
        /// pre-filled. Because TypeSelectedViewModel.CallBack is static, the most recent assignment
        /// receives the result.
        /// </summary>
        private void ShowOrtherView()
        {
            var navigationParameters = new NavigationParameters();
            var para = new TypeSelectedPara();
            para.Items = InTypeList.ToList();
            para.Reason = _ortherReson;
            para.Placeholder = "请输入10字以内的盘点原因";
            para.Title = "选择盘点类型";
            navigationParameters.Add("para", para);
            TypeSelectedViewModel.CallBack = TypeSelectCallBack;
            _navRegionManager.NavProductRegion("MaskHost", string.Empty, "TypeSelectedView", string.Empty, string.Empty,
                navigationParameters);
        }
        /// <summary>
        /// Only reacts when a type passing BusinessHelper.OrtherType is chosen. With no reason yet,
        /// the revert is queued at ContextIdle so it runs after the binding finishes its own
        /// update, and it blocks the UI thread for 5 ms first. The selector opens either way, and
        /// TypeSelectCallBack reselects the item once a reason is returned.
        /// </summary>
        private void InTypeSelectChanged(ComboxItemModel newComboxItem, ComboxItemModel oldComboxItem)
        {
            if (newComboxItem == null)
            {
                return;
            }

            if (!BusinessHelper.OrtherType(newComboxItem.Id))
            {
                return;
            }

            if (string.IsNullOrEmpty(_ortherReson))
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    Task.Delay(5).Wait();
                    SelectedItem = oldComboxItem;
                }));
            }
            ShowOrtherView();
        }
        /// <summary>
        /// The reason is stored before SelectedItem is assigned, so InTypeSelectChanged finds it
        /// non-empty and queues no revert. The item is looked up by Id so the combo receives an
        /// instance from its own list; if no entry matches, the selection becomes null.
        /// </summary>
        private void TypeSelectCallBack(ComboxItemModel comboxItem, string reason)
        {
            if (BusinessHelper.OrtherType(comboxItem.Id))
            {
                _ortherReson = reason;
                SelectedItem = InTypeList.Where(x => x.Id == comboxItem.Id).FirstOrDefault();
            }
            else
            {
                SelectedItem = comboxItem;
            }
        }
        /// <summary>
        /// The binding has already toggled IsAllChecked by the time this runs, so every row simply
        /// copies the new value.
        /// </summary>
        private void AllChecked()
        {
            if (!StockCheckInfoList.Any())
            {
                return;
            }

            foreach (ProductInventoryDto item in StockCheckInfoList)
            {
                item.IsChecked = IsAllChecked;
            }
        }

        private void KeyBoradMethod(object sender)
        {
            NumberKeyBoardBehavior.ShowNumKeyBoardWithOutFocus(sender);
        }

        private void ConditionAdd()
        {
            var navigationParameters = new DialogParameters();
            _dialogService.ShowDialog("ConditionAddView", navigationParameters, OnConditionAddCallback);
        }

        /// <summary>
        /// The row's IsChecked is already updated by its binding, so only the header state needs
        /// recomputing.
        /// </summary>
        private void CheckSingleProduct(object obj)
        {
            RefshSelectState();
        }

        /// <summary>
        /// Used when the whole row is clicked, so the flag is toggled here before the header state
        /// is refreshed.
        /// </summary>
        private void CheckRollProduct(object obj)
        {
            if (obj is not ProductInventoryDto product)
            {
                return;
            }

            product.IsChecked = !product.IsChecked;
            RefshSelectState();
        }

        /// <summary>
        /// IsAllChecked is true only for a non-empty list where every row is checked; an empty list
        /// yields false.
        /// </summary>
        private void RefshSelectState()
        {
            if (StockCheckInfoList.Any())
            {
                if (StockCheckInfoList.All(o => o.IsChecked))
                {
                    IsAllChecked = true;
                    return;
                }
            }

            IsAllChecked = false;
        }

        /// <summary>
        /// Resetting to page 1 and re-enabling HasMoreItems before the query makes GetData(true)
        /// replace the list and lets LoadMore page from the start.
        /// </summary>
        private async void OnConditionAddCallback(IDialogResult result)
        {
            if (result.Result != ButtonResult.OK)
            {
                return;
            }

            _conditionType = result.Parameters.GetValue<ConditionType>("ConditionType");
            _totalCount = result.Parameters.GetValue<int>("TotalCount");

            _logger.Info($"选择批量条件ConditionType={_conditionType.GetDescription()},count ={_totalCount}");
            PageIndex = 1;
            HasMoreItems = true;
            await GetData(true);
        }

        /// <summary>
        /// The loading overlay closes in finally even if the query throws; the exception then
        /// reaches the caller, and LoadMore catches it. A failed response or a null row list shows
        /// a toast and leaves the current rows untouched.
        /// </summary>
        private async Task GetData(bool isFirst)
        {
            LoadingWindowHelper.ShowLoading(string.Empty);
            ProductInventoryListResp batchCheckResp;
            try
            {
                batchCheckResp = await _productStockService.QueryInventoryList(_conditionType, PageIndex, PageSize);
            }
            finally
            {
                LoadingWindowHelper.CloseLoading();
            }

            if (!batchCheckResp.Success)
            {
                Toast.Show(batchCheckResp.Message);
                return;
            }
            else
            {
                if (batchCheckResp.ActualData.ProductInventoryDtoList == null)
                {
                    Toast.Show("没有符合条件的记录");
                    return;
                }
            }

            // Clearing only after a usable response keeps the old rows when the query fails or
            // finds nothing.
            if (isFirst)
            {
                ClearData();
            }

            // For ProductInventoryDto input, ToStockCheckInfo edits each item in place and returns
            // null, so the return value is ignored and the same objects are appended next.
            batchCheckResp.ActualData.ProductInventoryDtoList.ForEach(o => ToStockCheckInfo(o));
            StockCheckInfoList.AddRange(batchCheckResp.ActualData.ProductInventoryDtoList);

            RefreshTotal();
            RefshSelectState();
        }

        private void ClearData()
        {
            StockCheckInfoList.Clear();
            IsAllChecked = false;
        }

        /// <summary>
        /// The unlocked check skips the lock in the common idle case, and the check inside the lock
        /// makes sure only one caller claims _isLoading. On a failure HasMoreItems is set back to
        /// true so a later scroll can try again.
        /// </summary>
        private async Task LoadMore()
        {
            if (!HasMoreItems || _isLoading)
            {
                return;
            }

            lock (_lock)
            {
                if (_isLoading)
                {
                    return;
                }

                _isLoading = true;
            }

            try
            {
                // This is the number of pages, counting a partial last page. With _totalCount 45
                // and PageSize 20, the result is 3, so loading stops once PageIndex reaches 3.
                var page = (_totalCount + PageSize - 1) / PageSize;

                // With _totalCount 0 the page count is 0, so no request is made and HasMoreItems
                // becomes false.
                if (PageIndex < page)
                {
                    HasMoreItems = true;
                    PageIndex++;
                    await GetData(false);
                }
                else
                {
                    HasMoreItems = false;
                }
            }
            catch (Exception ex)
            {
                _logger.Info("加载失败: " + ex.Message);
                HasMoreItems = true;
            }
            finally
            {
                lock (_lock)
                {
                    _isLoading = false;
                }
            }
        }

        /// <summary>
        /// selectList is a deferred query, so Check and Count re-run it over the current rows.
        /// Nothing is submitted here; BatchInfoView only receives the type, the row count and the
        /// displayed total, and submission waits for OnConfirmCallback.
        /// </summary>
        private async Task ConfirmAsync()
        {
            IEnumerable<ProductInventoryDto> selectList = StockCheckInfoList.Where(o => o.IsChecked);

            if (!Check(selectList))
            {
                return;
            }

            var navigationParameters = new DialogParameters();
            navigationParameters.Add("StoreOpType", FenverelStoreOpType.StockCheck);
            navigationParameters.Add("Type", SelectedItem);
            navigationParameters.Add("InInventory", selectList.Count());
            navigationParameters.Add("TotalPrice", TotalProfitLossAmount);
            _dialogService.ShowDialog("BatchInfoView", navigationParameters, OnConfirmCallback);
        }

        /// <summary>
        /// Re-reads the checked rows when the dialog closes. It builds two parallel lists:
        /// InvCheckVo entries for the server batch, and InventoryInfoReq entries that carry the new
        /// quantity and prices to the local stock sync.
        /// </summary>
        private async void OnConfirmCallback(IDialogResult result)
        {
            if (result.Result != ButtonResult.OK)
            {
                return;
            }

            IEnumerable<ProductInventoryDto> dt = StockCheckInfoList.Where(o => o.IsChecked);

            BatchWarehouseCheckPara para = new();

            para.checkType = SelectedItem.Id;
            if (BusinessHelper.OrtherType(SelectedItem.Id))
            {
                // The memo is sent only for the type that BusinessHelper.OrtherType accepts; for
                // other types invCheckMemo is left unset.
                para.invCheckMemo = _ortherReson;
            }

            para.invCheckList = new List<InvCheckVo>();

            List<InventoryInfoReq> inventoryInfo = new();
            foreach (ProductInventoryDto o in dt)
            {
                InvCheckVo info = new InvCheckVo();
                info.productId = o.ProductId;
                info.productSpecId = o.SpecId;
                info.checkAmount = o.AfterPurchasePrice;
                info.checkQuantity = o.AfterInventory.ToString();
                info.lossAmount = o.ProfitLossAmount;
                info.lossNumber = o.ProfitLossCount;
                para.invCheckList.Add(info);

                InventoryInfoReq re = new InventoryInfoReq();
                re.AvgPurchasePrice = o.AvgPurchasePrice.ToString();
                re.InvQuantity = o.AfterInventory.ToString();
                re.LastPurchasePrice = o.LastPurchasePrice.ToString();
                re.ProductId = o.ProductId;
                re.ProductSpecId = o.SpecId;
                re.StoreId = Global.UserInfo.user_info.storeId;
                re.TenantId = Global.UserInfo.user_info.tenantId;
                inventoryInfo.Add(re);
            }

            // A thrown exception shows a toast and returns before any local sync or row removal,
            // so the list stays as it was; the overlay closes in both cases.
            LoadingWindowHelper.ShowLoading(string.Empty);
            StockCheckResponse response;
            try
            {
                response = await _productStockList.BatchWarehouseCheck(para);
            }
            catch (Exception ex)
            {
                _logger.Error("商品盘点提交异常：" + ex);
                Toast.Show("网络异常");
                return;
            }
            finally
            {
                LoadingWindowHelper.CloseLoading();
            }
            if (!response.Success)
            {
                Toast.Show(response.Message);
                return;
            }
            // Local stock is synced only after the server accepts the batch.
            _productStockService.UpdateCoverBatchSync(inventoryInfo);

            Toast.Success("商品盘点成功");

            var isPrint = result.Parameters.GetValue<bool>("IsPrint");

            if (isPrint)
            {
                // CheckList is normalised to an empty list first so the following Any() check
                // cannot fail on null.
                if (response.ActualData.CheckList == null)
                {
                    response.ActualData.CheckList = new List<InvCheckListVo>();
                }

                // When the server returns no check lines, the ticket lines are rebuilt from the
                // checked rows. This must happen before the RemoveAll below, which deletes those
                // rows.
                if (!response.ActualData.CheckList.Any())
                {
                    foreach (ProductInventoryDto o in StockCheckInfoList.Where(o => o.IsChecked).ToList())
                    {
                        InvCheckListVo info = new InvCheckListVo();

                        info.AvgPurchasePrice = o.AvgPurchasePrice.ToString();
                        info.AvgPurchasePriceAfter = o.AfterPurchasePrice;
                        info.CheckAfterQuantity = o.AfterInventory.ToString();
                        info.CheckQuantity = o.InvNum.ToString();
                        info.CheckUpAmount = o.ProfitLossAmount.ToString();
                        info.CheckUpNum = o.ProfitLossCount.ToString();
                        info.ProductBarCode = o.BarCode;
                        info.ProductName = o.PName;
                        info.UnitName = o.PuName;
                        response.ActualData.CheckList.Add(info);
                    }
                }
                Print(response.ActualData);
            }

            // Submitted rows leave the list and unchecked rows stay for a later batch; the totals
            // are then recomputed over what remains.
            StockCheckInfoList.RemoveAll(item => item.IsChecked);
            RefreshTotal();
        }

        /// <summary>
        /// Shared print event; any payload that is not an InvCheckListResp is ignored.
        /// </summary>
        private void OnPrintEvent(object obj)
        {
            if (obj is not InvCheckListResp response)
            {
                return;
            }

            Print(response);
        }

        /// <summary>
        /// The null-conditional chain yields a null store name instead of throwing when user info
        /// is missing. A failed print, where Item1 is false, shows the Item2 message.
        /// </summary>
        private void Print(InvCheckListResp response)
        {
            var ticket = new InvCheckTicket
            {
                TicketType = PrintTicketEnum.InventoryCheckTicket,
                IsReprinting = false,
                StoreName = Global.UserInfo?.user_info?.storeName,
                Reason = response.Reason
            };
            ticket.values = BuildPrintData.BuildPrint_Check(response);
            var res = ModelsPrintManager.Instance.DoPrint(ticket, true);
            if (!res.Item1)
            {
                Toast.Show(res.Item2);
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: at least one row, a selected type, at
        /// most 500 rows (500 passes, 501 fails), then per row a non-negative quantity and price.
        /// The quantity rule applies only when InventoryCache exists and its Negative flag is
        /// false.
        /// </summary>
        private bool Check(IEnumerable<ProductInventoryDto> selectList)
        {
            if (!selectList.Any())
            {
                Toast.Show("请选择盘点商品");
                return false;
            }

            if (SelectedItem == null)
            {
                Toast.Show("请选择盘点原因");
                return false;
            }

            if (selectList.Count() > 500)
            {
                Toast.Show("盘点商品数量不能超过500个");
                return false;
            }

            foreach (ProductInventoryDto item in selectList)
            {
                if (Global.InventoryCache != null && !Global.InventoryCache.Negative && item.AfterInventory < 0)
                {
                    Toast.Show("请输入盘点后的库存");
                    return false;
                }

                if (item.AfterPurchasePrice.ToDecimal() < 0)
                {
                    Toast.Show("盘点后的进货价不能小于或等于0");
                    return false;
                }
            }

            return true;
        }

        private void SelectedProductMethod()
        {
            var navigationParameters = new DialogParameters();

            // Sends the SpecIds of the checked rows to SelectProductView.
            navigationParameters.Add("SpecIds", StockCheckInfoList.Where(o => o.IsChecked).Select(o => o.SpecId).ToList());
            _dialogService.ShowDialog("SelectProductView", navigationParameters, OnCallback);
        }

        /// <summary>
        /// A null or empty result clears the whole list. Otherwise rows whose SpecId is missing
        /// from the result are dropped and new SpecIds are appended, while kept rows retain their
        /// edits. For example, with rows A, B, C and a result of B, D, rows A and C go, B stays as
        /// edited, and D is added.
        /// </summary>
        private void OnCallback(IDialogResult result)
        {
            if (result.Result != ButtonResult.OK)
            {
                return;
            }

            List<SelectProductModelDto> product = result.Parameters.GetValue<List<SelectProductModelDto>>("result");
            if (product == null || !product.Any())
            {
                ClearData();
                return;
            }

            StockCheckInfoList.RemoveAll(t => product.All(z => z.SpecId != t.SpecId));

            LoadingWindowHelper.ShowLoading(string.Empty);

            // Appending runs as a ContextIdle dispatcher operation so the overlay can show before
            // the rows are built. Its Completed handler then refreshes selection and totals and
            // closes the overlay; a caught exception closes the overlay early as well.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                try
                {
                    foreach (SelectProductModelDto item in product)
                    {
                        ProductInventoryDto productInventoryDto = StockCheckInfoList.FirstOrDefault(t => t.SpecId == item.SpecId);
                        if (productInventoryDto != null)
                        {
                            continue;
                        }

                        ProductInventoryDto stockbeforeOrAfter = ToStockCheckInfo(item);
                        if (stockbeforeOrAfter != null)
                        {
                            StockCheckInfoList.Add(stockbeforeOrAfter);
                        }
                    }
                }
                catch (Exception e)
                {
                    LoadingWindowHelper.CloseLoading();
                    _logger.Error("批量盘点异常：" + e?.ToString());
                }
            })).Completed += (object sender, EventArgs e) =>
            {
                RefshSelectState();
                RefreshTotal();
                LoadingWindowHelper.CloseLoading();
            };
        }

        /// <summary>
        /// Accepts two input shapes: a SelectProductModelDto becomes a new row, and a
        /// ProductInventoryDto from the query is prepared in place. Null and any other type return
        /// null, and the ProductInventoryDto path also returns null after editing the item.
        /// </summary>
        private ProductInventoryDto ToStockCheckInfo(object? obj)
        {
            if (obj == null)
            {
                return null;
            }

            if (obj is SelectProductModelDto dto)
            {
                // A new row starts checked, with the counted quantity equal to stock and zero
                // profit/loss, so nothing changes until the user edits it.
                ProductInventoryDto model = new ProductInventoryDto
                {
                    ProductId = dto.Id,
                    PName = dto.pName,
                    SpecId = dto.SpecId,
                    InvNum = dto.invQuantity,
                    AvgPurchasePrice = dto.AvgPurchasePrice,
                    LastPurchasePrice = dto.LastPurchasePrice,
                    AfterInventory = dto.invQuantity,
                    WeightWay = (int)dto.WeightWay,
                    PuName = dto.puName,
                    CoverImageAddress = dto.CoverImageAddress,
                    BarCode = dto.BarCode,
                    IsChecked = true,
                    ProfitLossCount = 0,
                    ProfitLossAmount = 0.0000M,
                    Changed = DataChanged
                };
                // SalePriceMode 1 takes the last purchase price and any other mode takes the
                // average, formatted to four decimals. PurchasePrice keeps that starting value
                // beside the editable AfterPurchasePrice.
                if (Global.InventoryCache != null && Global.InventoryCache.SalePriceMode == 1)
                {
                    model.AfterPurchasePrice = dto.LastPurchasePrice.ToString("0.0000");
                }
                else
                {
                    model.AfterPurchasePrice = dto.AvgPurchasePrice.ToString("0.0000");
                }

                model.PurchasePrice = model.AfterPurchasePrice;

                // Negative stock is clamped to 0, and DataChanged runs so profit/loss reflects the
                // clamp. For example, invQuantity -3 becomes AfterInventory 0, with the count
                // computed by StockCalculateUtil from -3 and 0.
                if (model.AfterInventory < 0)
                {
                    model.AfterInventory = 0;
                    DataChanged(model);
                }
                return model;
            }

            if (obj is ProductInventoryDto info)
            {
                info.AfterInventory = info.InvNum.ToDecimal();
                info.IsChecked = true;
                // Query rows carry their product key in Id, so it is copied into ProductId, which
                // submission reads, and the cover image path is rebuilt through ResourceUtil.
                info.ProductId = info.Id;
                info.CoverImageAddress = ResourceUtil.BuildOssmapImageUrl(info.CoverImageAddress);
                if (Global.InventoryCache != null && Global.InventoryCache.SalePriceMode == 1)
                {
                    info.AfterPurchasePrice = info.LastPurchasePrice.ToString("0.0000");
                }
                else
                {
                    info.AfterPurchasePrice = info.AvgPurchasePrice.ToString("0.0000");
                }

                info.PurchasePrice = info.AfterPurchasePrice;
                info.ProfitLossCount = 0;
                info.ProfitLossAmount = 0.0000M;
                info.Changed = DataChanged;
                if (info.AfterInventory < 0)
                {
                    info.AfterInventory = 0;
                    DataChanged(info);
                }
            }

            return null;
        }

        /// <summary>
        /// Installed as each row's Changed callback. It recomputes the row's count and amount
        /// through StockCalculateUtil and then the screen totals. The reference price follows
        /// SalePriceMode and is rounded to four places by formatting; for example, 1.23456 becomes
        /// "1.2346" and then 1.2346.
        /// </summary>
        private void DataChanged(ProductInventoryDto info)
        {
            info.ProfitLossCount = StockCalculateUtil.ProfitLossCount(info.InvNum.ToDecimal(), info.AfterInventory);

            decimal profit = 0M;
            if (Global.InventoryCache != null && Global.InventoryCache.SalePriceMode == 1)
            {
                profit = info.LastPurchasePrice;
            }
            else
            {
                profit = info.AvgPurchasePrice;
            }

            info.ProfitLossAmount = StockCalculateUtil.ProfitLossAmount(info.AfterPurchasePrice.ToDecimal(), info.AfterInventory, profit.ToString("0.0000").ToDecimal(), info.InvNum);
            RefreshTotal();
        }

        /// <summary>
        /// An empty list shows the fixed zero text and 0 directly; otherwise the amount sum is
        /// formatted by TostringFormat and the count sum is shown as is.
        /// </summary>
        private void RefreshTotal()
        {
            if (StockCheckInfoList.Any())
            {
                TotalProfitLossAmount = StockCheckInfoList.Sum(o => o.ProfitLossAmount).TostringFormat();
                TotalProfitLossCount = StockCheckInfoList.Sum(o => o.ProfitLossCount);
            }
            else
            {
                TotalProfitLossAmount = "￥0.00";
                TotalProfitLossCount = 0;
            }
        }

        /// <summary>
        /// Removes one row and recomputes the totals.
        /// </summary>
        private void DelectedMethod(ProductInventoryDto obj)
        {
            StockCheckInfoList.Remove(obj);
            RefreshTotal();
        }

        private void StockCheckRecord()
        {
            _navRegionManager.NavProductRegion("MaskHost", "盘点记录", nameof(Product.Stock.StockCheckRecord.Views.InvCheckRecordView), string.Empty, string.Empty);
        }

        /// <summary>
        /// Always returning true makes Prism reuse this instance on every navigation to the view,
        /// which is why entry and exit reset state themselves.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Clears rows, totals and the select-all flag, and stops handling scans while the screen
        /// is not shown.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            StockCheckInfoList.Clear();
            RefreshTotal();
            RefshSelectState();
            _eventAggregator.GetEvent<ScanBarCodeEvent>().Unsubscribe(OnScanBarCode);
        }

        /// <summary>
        /// When the online check fails it returns before subscribing, so scans stay ignored. The
        /// type list is rebuilt on each visit, with Id taken from OperateType or else from
        /// BusinessType. Selecting the first entry goes through InTypeSelectChanged, so it may open
        /// the type selector. An empty dictionary shows a toast and leaves the type list empty.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }
            _eventAggregator.GetEvent<ScanBarCodeEvent>().Subscribe(OnScanBarCode);
            InTypeList = new ObservableCollection<ComboxItemModel>();
            if (StockCheckInfoList == null)
            {
                StockCheckInfoList = new ObservableCollection<ProductInventoryDto>();
                GCUtil.BigDataGC();
            }
            List<InvOperateDictResultModel> data = await GetStockTypeAsync();
            if (!data.Any())
            {
                _logger.Info($"获取库存操作字典为空");
                Toast.Show("网络异常");
                return;
            }

            data.ForEach(o =>
            {
                InTypeList.Add(new ComboxItemModel
                {
                    Id = !string.IsNullOrEmpty(o.OperateType) ? o.OperateType : o.BusinessType?.ToString(),
                    Name = o.OperateName,
                });
            });
            SelectedItem = InTypeList[0];
            if (Global.InventoryCache != null && Global.InventoryCache.SalePriceMode == 1)
            {
                PruPriceName = "最新进货单价(元)";
            }
            else
            {
                PruPriceName = "平均进货单价(元)";
            }
        }

        /// <summary>
        /// Requests the dictionary with BusinessType 7; a null result or a null DataList becomes an
        /// empty list, so the caller's Any() check covers both.
        /// </summary>
        private async Task<List<InvOperateDictResultModel>> GetStockTypeAsync()
        {
            InvOperateDictReq request = new()
            {
                BusinessType = 7
            };
            ProductStockResBase<InvOperateDictResultModel> result = await _productStockService.GetOperateDict(request);
            return result?.DataList ?? new List<InvOperateDictResultModel>();
        }

        /// <summary>
        /// ScanBarCodeEvent is shared, so scans are ignored unless the left menu is on
        /// StockChecking. The barcode is looked up through IProductService; an unknown code opens
        /// fast creation when ProductSetting.IsFastRecord is on, and otherwise shows a toast.
        /// </summary>
        private void OnScanBarCode(string obj)
        {
            if (_leftNavigation.GetSelectMenu() != MenuType.StockChecking)
            {
                return;
            }

            _logger.Info("商品盘点收到条码：" + obj);
            if (string.IsNullOrWhiteSpace(obj))
            {
                return;
            }

            SelectProductModelDto product = _productService.QueryProductByBarCode(obj);
            if (product == null)
            {
                //是否启动了快速建档
                if (ProductSetting.IsFastRecord)
                {
                    AddProduct(obj);
                    return;
                }

                _logger.Info("没有开启快速建档，提示商品条码不存在");
                Toast.Show("当前商品条码不存在");
                return;
            }
            // Scanned products are inserted at the top of the list.
            SafeAdd(product, true);
        }

        /// <summary>
        /// An existing row with the same SpecId is replaced by a freshly built one, so its edits
        /// are lost; scanning the same barcode twice resets that row and moves it to the top. With
        /// first false the row is appended at the end instead.
        /// </summary>
        private void SafeAdd(SelectProductModelDto obj, bool first = false)
        {
            var model = ToStockCheckInfo(obj);
            var exit = StockCheckInfoList.FirstOrDefault(o => o.SpecId == model.SpecId);
            if (exit != null)
            {
                StockCheckInfoList.Remove(exit);
            }

            if (first)
            {
                StockCheckInfoList.Insert(0, model);
            }
            else
            {
                StockCheckInfoList.Add(model);
            }

            RefreshTotal();
            RefshSelectState();
        }

        public void AddProduct(string barCode)
        {
            // The callback travels in the navigation parameters; FastCallBack appends the created
            // product to the end of the list.
            FastAction = FastCallBack;

            var param = new NavigationParameters();
            param.Add(Consts.ProductBarCode, barCode);
            param.Add("Action", FastAction);

            _navRegionManager.NavProductRegion("MaskHost", "快速建档", nameof(Product.Main.Views.FastAddProductView), string.Empty, string.Empty, param); ;
        }       

        private Action<SelectProductModelDto> FastAction
        {
            get => _fastAction; set
            {
                if (Equals(_fastAction, value))
                {
                    return;
                }

                _fastAction = value;
                OnPropertyChanged(nameof(FastAction));
            }
        }

        private void FastCallBack(SelectProductModelDto item)
        {
            SafeAdd(item, false);
        }

        /// <summary>
        /// Used only by LoadMore to claim and release _isLoading.
        /// </summary>
        private readonly object _lock = new object();
    }
}
