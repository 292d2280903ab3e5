/*
 * Runs the batch stock-out screen. The user builds a list of product rows from the product picker,
 * from barcode scans or from quick-add, then sets a quantity and batch on each row and picks an
 * outbound business type. Confirming opens a dialog, submits the selected rows to the stock list
 * service, updates the local inventory cache and can print a ticket. BetchInOrOutStockInfos is the
 * shared state: after every change to the rows or their selection, RefshSelectState and CaleType
 * must run to recompute the select-all flag, the count, the totals and OrderName. An unfinished
 * list can be parked as a JSON "hang order" through the order service and restored later, and the
 * order picker view reports back through static callbacks set on navigation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Core.Interfaces.Stock;
using Product.Data.Helper;
using Product.Infrastructure;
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

namespace Product.Stock.ViewModels.Betch
{
    /// <summary>
    /// Implements INavigationAware so Prism region navigation can wire and unwire it. Implements
    /// IHangOrder so the host can ask whether an unfinished list exists and park it.
    /// </summary>
    public class BetchOutStockViewModel : ProductBaseViewModel, INavigationAware, IHangOrder
    {
        private readonly IProductStockService _productStockService;
        private readonly IContainerProvider _containerProvider;
        private readonly IDialogService _dialogService;
        private readonly INavRegionManager _navRegionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly ILogger _logger;
        private readonly ILeftNavigation _leftNavigation;
        private readonly IProductAdd _productAddService;
        private readonly IProductService _productService;
        private readonly IProductStockList _productStockList;
        private readonly IProductOrderService _productOrderService;
        /// <summary>
        /// Free-text reason entered in the type-selection view for an "other" business type. It is
        /// sent as the remark only when the selected type is an other type, and it stays set until
        /// the next reason replaces it.
        /// </summary>
        protected string ortherReson;

        public BetchOutStockViewModel(IProductStockService productStockService, IContainerProvider containerProvider,
            IDialogService dialogService, INavRegionManager navRegionManager, IEventAggregator eventAggregator,
            ILogger logger, ILeftNavigation leftNavigation, IProductAdd productAddService, IProductService productService, IProductStockList productStockList,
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
            // On logout the row list is emptied, so the next user does not see the previous user's
            // rows.
            _eventAggregator.GetEvent<LoginOutEvent>().Subscribe(OnLoginOut);
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        private void OnLoginOut()
        {
            BetchInOrOutStockInfos.Clear();
        }

        private void InitCommand()
        {
            SelectedProductCommand = new DelegateCommand(SelectedProductMethod);
            AllCheckedCommand = new DelegateCommand(AllChecked);
            DelectedCommand = new DelegateCommand<object>(DelectedMethod);
            ConfirmCommand = new DelegateCommand(ConfirmMethod);
            BatchSelectedClickCmd = new DelegateCommand<BetchInOrOutStockInfo>(BatchSelectedClickMethod);
            KeyBoradCommand = new DelegateCommand<object>(KeyBoradMethod);
        }

        private void KeyBoradMethod(object sender)
        { 
            // Opens the on-screen numeric keyboard for the control passed as the command
            // parameter, without moving keyboard focus.
            NumberKeyBoardBehavior.ShowNumKeyBoardWithOutFocus(sender);
        }

        private void SelectedProductMethod()
        {
            // The spec ids of the current rows go to the picker so it can show which products are
            // already in the list.
            var para = new DialogParameters
            {
                { "SpecIds", BetchInOrOutStockInfos.Select(t=>t.SpcId).ToList() }
            };

            _dialogService.ShowDialog("SelectProductView", para, OnCallback);
        }

        /// <summary>
        /// The picker returns the whole desired selection, not just the additions. Rows missing
        /// from it are removed, new specs are appended, and existing rows keep their edited
        /// quantity and batch. A null or empty result clears the list.
        /// </summary>
        private void OnCallback(IDialogResult result)
        {
            if (result.Result != ButtonResult.OK)
            {
                return;
            }
            var productList = result.Parameters.GetValue<List<SelectProductModelDto>>("result");
            if(productList == null || !productList.Any())
            {
                BetchInOrOutStockInfos.Clear();
                RefshSelectState();
                CaleType();
                return;
            }
           

            // Keeps only rows whose spec is still in the result. For example, rows A, B, C and
            // result B, D: A and C are removed, B stays, and D is added below.
            BetchInOrOutStockInfos.RemoveAll(t=> 
            {
                return productList.All(z => z.SpecId != t.SpcId);
            });
  
            LoadingWindowHelper.ShowLoading("");
            // Row building is queued at ContextIdle priority, after the loading overlay has been
            // shown, so the overlay can render before a long list of rows is built.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,new Action(() => 
            {
                try
                {
                    foreach (var item in productList)
                    {
                        var _res = BetchInOrOutStockInfos.FirstOrDefault(t => t.SpcId == item.SpecId);
                        // Specs that already have a row are skipped, so each spec appears at most
                        // once.
                        if (_res != null) { } else
                        {
                            AddBatchInfo(item);
                        }

                    }
                    RefshSelectState();
                    CaleType();
                }catch(Exception e)
                {
                    LoadingWindowHelper.CloseLoading();
                    _logger.Error("批量入库选商品异常：" + e?.ToString());
                }
                
            })).Completed += (sender, e) => {
                RefshSelectState();
                CaleType();
                LoadingWindowHelper.CloseLoading();
            };
            
        }

        /// <summary>
        /// Builds a row from a picker result: quantity "1", selected, and the default FIFO batch
        /// whose remaining amount equals the current stock. AllPriceCallBack lets edits on the row
        /// recompute the screen totals. When first is true the row goes to the top of the list, as
        /// quick-add does; otherwise it is appended.
        /// </summary>
        private void AddBatchInfo(SelectProductModelDto item,bool first = false)
        {
            var model = new BetchInOrOutStockInfo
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
                IsSelected = true,
                WeightWay = (int)item.WeightWay,
                AllPriceCallBack = AllPrice
            };
            // "先进先出" (first in, first out) is the sentinel batch name. OnBatchInfoViewCallback
            // sends it as an empty batch number, and OnBatchCallback tests for it to restore
            // stock-based values.
            model.Batch = new QueryBatchList_InventoryBatch { batchNo = "先进先出", residualNum = item.invQuantity };
            // Purchase price source: SalePriceMode 1 uses the last purchase price; any other mode,
            // or a null cache, uses the average. The price is formatted to four decimals, so 12.5
            // becomes "12.5000".
            if (Global.InventoryCache != null && Global.InventoryCache.SalePriceMode == 1)
            {
                model.PurPrice = model.LastPurchasePrice.ToString("0.0000");
            }
            else
            {
                model.PurPrice = model.AvgPurchasePrice.ToString("0.0000");
            }
            if (first)
            {
                BetchInOrOutStockInfos.Insert(0, model);
            }
            else
            {
                BetchInOrOutStockInfos.Add(model);
            }
        }

        /// <summary>
        /// Removes the row passed as the command parameter. Any other parameter still triggers the
        /// recompute.
        /// </summary>
        private void DelectedMethod(object obj)
        {
            if (obj is BetchInOrOutStockInfo model)
            {
                BetchInOrOutStockInfos.Remove(model);
            }
            RefshSelectState();
            CaleType();
        }

        /// <summary>
        /// The command properties raise change notification so that bindings pick up a replaced
        /// command.
        /// </summary>
        public DelegateCommand SelectedProductCommand { get => selectedProductCommand; set
            {
                if (Equals(selectedProductCommand, value)) return;
                selectedProductCommand = value;
                OnPropertyChanged();
            }
        }
        public DelegateCommand AllCheckedCommand { get => allCheckedCommand; set
            {
                if (Equals(allCheckedCommand, value)) return;
                allCheckedCommand = value;
                OnPropertyChanged();
            }
        }
        public ICommand DelectedCommand { get=> delectedCommand; private set
            {
                if (Equals(delectedCommand, value)) return;
                delectedCommand = value;
                OnPropertyChanged();
            }
        }
        public ICommand ConfirmCommand { get => confirmCommand; private set
            {
                if (Equals(confirmCommand, value)) return;
                confirmCommand = value;
                OnPropertyChanged();
            }
        }
        public ICommand BatchSelectedClickCmd { get=> batchSelectedClickCmd; set
            {
                if (Equals(batchSelectedClickCmd, value)) return;
                batchSelectedClickCmd = value;
                OnPropertyChanged();
            }
        }
        public ICommand KeyBoradCommand { get => keyBoradCommand; set
            {
                if (Equals(keyBoradCommand, value)) return;
                keyBoradCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only validates and opens the BatchInfoView confirmation dialog with the direction (Out),
        /// the business type, the selected count and the total. The stock-out itself happens in
        /// OnBatchInfoViewCallback.
        /// </summary>
        private void ConfirmMethod()
        {

            if (!Validation()) return;

            var para = new DialogParameters();
            para.Add("StoreOpType", FenverelStoreOpType.Out);
            para.Add("Type", SelectedItem);
            para.Add("InInventory", InInventory);
            para.Add("TotalPrice", TotalPrice);
            _dialogService.ShowDialog("BatchInfoView", para, OnBatchInfoViewCallback);
        }

        /// <summary>
        /// async void because it is a dialog callback with no caller to await it. Exceptions are
        /// caught and logged inside, and the finally block closes the loading overlay on every
        /// path.
        /// </summary>
        private async void OnBatchInfoViewCallback(IDialogResult dialogResult)
        {
            if (dialogResult.Result != ButtonResult.OK) return;
            var isPrint = dialogResult.Parameters.GetValue<bool>("IsPrint");
            var para = new BatchWarehouseOutPara
            {
                businessType = SelectedItem.Id.ToInt(),
                remark = BusinessHelper.OrtherType(SelectedItem.Id) ? ortherReson : null,
                outboundList = new List<OutboundVo>()
            };
            // SelectedInfo is a deferred query, so each enumeration reads the rows' current state.
            // The cache update and PrintTicket both read the selected rows, so they must run
            // before the selected rows are removed further down.
            var SelectedInfo = BetchInOrOutStockInfos.Where(t => t.IsSelected);
            foreach (var item in SelectedInfo)
            {
                if (!item.IsSelected) continue;
                var outm = new OutboundVo
                {
                    outboundQuantity = item.InStockNumber,
                    invBatchNo = item.Batch?.batchNo == "先进先出" ? "" : item.Batch?.batchNo,
                    productId = item.Id,
                    productSpecId = item.SpcId
                };

                para.outboundList.Add(outm);
            }

            LoadingWindowHelper.ShowLoading("");

            /*库存缓存更新*/


            try {
                
                var res = await _productStockList.BatchWarehouseOut(para);
                if (res != null && res.Success)
                {
                    // Builds local cache entries for the stocked-out rows. The new quantity is the
                    // current stock minus the outbound quantity: stock 10 and quantity "3" give
                    // "7". The purchase price is the row's PurPrice.
                    var _list=new List<InventoryInfoReq>();
                    foreach (var p in SelectedInfo)
                    {
                        var v= new InventoryInfoReq
                        {
                            AvgPurchasePrice = p.PurPrice,
                            LastPurchasePrice = p.LastPurchasePrice.ToString(),
                            InvQuantity = (p.CurrentStock - p.InStockNumber.ToDecimal()).ToString(),
                            ProductId = p.Id,
                            ProductSpecId = p.SpcId,
                            StoreId = Global.UserInfo.user_info.storeId,
                            TenantId = Global.UserInfo.user_info.tenantId
                        };
                        _list.Add(v);
                    }
                    _productStockService.UpdateCoverBatchSync(_list);
                    
                    GCUtil.BigDataGC();
                    LoadingWindowHelper.CloseLoading();
                    // Printing uses the rows that are still selected, so it has to come before the
                    // removal below.
                    if (isPrint)
                    {
                        PrintTicket(res);
                    }

                    // Only the submitted, selected rows are removed. Unselected rows stay for a
                    // later stock-out.
                    BetchInOrOutStockInfos.RemoveAll(item =>
                    {
                        return item.IsSelected == true;
                    });

                    Toast.Success("商品出库成功");
                    // Resets the select-all flag, the order-button state and the totals, and
                    // reloads the business types. Reloading sets the selected type back to the
                    // first entry.
                    Init();
                }
                else
                {
                    LoadingWindowHelper.CloseLoading();
                    Toast.Show("出库失败："+res.Message);
                }
            
            }catch(Exception e)
            {
                _logger.Error("批量出库异常：" + e?.ToString());

            }finally
            {
                // Closes the overlay after success, failure or exception alike, so it cannot
                // remain on screen.
                LoadingWindowHelper.CloseLoading();
            }
        }

        /// <summary>
        /// 出库小票打印
        /// </summary>
        private void PrintTicket(BatchWarehouseOutResponse batchWarehouseOutResponse)
        {
            // The ticket header comes from the server response, and the item lines come from the
            // rows currently selected. It must therefore be called before those rows are removed.
            var model = new InStockDetailModel();

            var ticket = new InvOutTicket(IntToTypeString.GetTypeByString(batchWarehouseOutResponse.OutboundResponse.businessTypeConvert))
            {
                TicketType = PrintTicketEnum.InvOut,
                IsReprinting = false,
                StoreName = Global.UserInfo?.user_info?.storeName,
                Remark = batchWarehouseOutResponse.OutboundResponse.remark
            };

            model.CreateTime = batchWarehouseOutResponse.OutboundResponse.createTime;
            model.ReceiptNo = batchWarehouseOutResponse.OutboundResponse.receiptNo;
            model.Remark = batchWarehouseOutResponse.OutboundResponse.remark;
            model.BusinessTypeConvert = IntToTypeString.GetAllTypeByString(batchWarehouseOutResponse.OutboundResponse.businessTypeConvert);
            model.CreateUser = batchWarehouseOutResponse.OutboundResponse.createUser;
            model.ProductCategoryNum = batchWarehouseOutResponse.OutboundResponse.productTotal.ToString();
            // Removes any minus sign from the quantity and total strings, so "-5" prints as "5".
            model.Total = batchWarehouseOutResponse.OutboundResponse.outboundQuantity.Replace("-", "");
            model.TotalPrice = batchWarehouseOutResponse.OutboundResponse.outboundTotalPrice.Replace("-", "");
            // The business number is printed only for business type codes "7" and "3".
            if (batchWarehouseOutResponse.OutboundResponse.businessTypeConvert == "7" || batchWarehouseOutResponse.OutboundResponse.businessTypeConvert == "3")
            {
                model.BusinessNo = batchWarehouseOutResponse.OutboundResponse.businessNo;
            }
            model.ReceiptList = new ObservableCollection<InvReceiptDetailInfo>();
            foreach (var item in BetchInOrOutStockInfos)
            {
                if (!item.IsSelected) continue;
                var outm = new InvReceiptDetailInfo
                {
                    ProductName = item.ProductName,
                    ActualInvNum = item.InStockNumber,
                    UnitName = item.UnitName,
                    ProductTotalPrice = item.PurPriceSubtotal
                };

                model.ReceiptList.Add(outm);
            }
            ticket.values = BuildPrintData.BuildPrint_Out(model);

            // DoPrint returns a success flag and a message. The message is shown only when
            // printing fails.
            var msgResult = ModelsPrintManager.Instance.DoPrint(ticket, true);
            if (!msgResult.Item1) Toast.Show(msgResult.Item2);
        }

        /// <summary>
        /// Returns false after showing a toast when no row is selected. It also returns false when
        /// negative stock is not allowed and any row in the list, selected or not, asks for more
        /// than its current stock: stock 2 with quantity "3" is blocked. With no inventory cache
        /// the stock check is skipped.
        /// </summary>
        private bool Validation()
        {
            //未选品
            if (BetchInOrOutStockInfos.All(t => !t.IsSelected))
            {
                Toast.Show("请选择商品");
                return false;
            }
            //如果不允许负库存
            if (Global.InventoryCache != null && !Global.InventoryCache.Negative)
            {
                //检查库存
                if (BetchInOrOutStockInfos.Any(t => t.CurrentStock < t.InStockNumber.ToDecimal()))
                {
                    Toast.Show("库存数量不足");
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// 点击选择批次按钮
        /// </summary>
        /// <param name="info"></param>
        private void BatchSelectedClickMethod(BetchInOrOutStockInfo info)
        {
            if (info == null) { return; }
            var para=new DialogParameters();
            para.Add("SpecId",info.SpcId);
            para.Add("Batch",info.Batch);
            para.Add("Num",info.InStockNumber);
            para.Add("Total",info.CurrentStock);
            _dialogService.ShowDialog("BatchSelectedView", para, OnBatchCallback);
        }
        /// <summary>
        /// Finds the row by the SpecId the dialog returns and sets the chosen batch on it. For the
        /// FIFO sentinel, the remaining amount is reset to the current stock and the price is
        /// chosen by sale price mode as in AddBatchInfo. A specific batch uses that batch's own
        /// purchase price string.
        /// </summary>
        private void OnBatchCallback(IDialogResult result)
        {
            if (result == null || result.Result != ButtonResult.OK)
            {
                return;
            }

            var batch = result.Parameters.GetValue<QueryBatchList_InventoryBatch>("Batch");
            if(batch!= null)
            {
                var _specId =result.Parameters.GetValue<long>("SpecId");
                var info= BetchInOrOutStockInfos.Where(x=>x.SpcId== _specId).FirstOrDefault();
                if (info == null) {
                    return;
                }
                info.Batch=batch;
                if (info.Batch.batchNo == "先进先出")
                {
                    info.Batch.residualNum = info.CurrentStock;
                    if (Global.InventoryCache != null && Global.InventoryCache.SalePriceMode == 1)
                    {
                        info.PurPrice = info.LastPurchasePrice.ToString("0.0000");
                    }
                    else
                    {
                        info.PurPrice = info.AvgPurchasePrice.ToString("0.0000");
                    }
                   
                } else
                {
                    info.PurPrice = batch.productPurchasePrice;
                }
            }
        }

        /// <summary>
        /// The row's checkbox has already changed through its binding, so this only recomputes the
        /// select-all flag and totals.
        /// </summary>
        private void CheckSingleProduct(object obj)
        {
            RefshSelectState();
            CaleType();
        }

        /// <summary>
        /// Row-click variant: flips the row's selection itself, then recomputes.
        /// </summary>
        private void CheckRollProduct(object obj)
        {
            if (!(obj is BetchInOrOutStockInfo t)) return;
            t.IsSelected = !t.IsSelected;
            RefshSelectState();
            CaleType();
        }

        /// <summary>
        /// Each read builds a new DelegateCommand. Setters that raise change notification for these
        /// names make bindings fetch a fresh instance.
        /// </summary>
        public DelegateCommand<object> CheckCommand => new DelegateCommand<object>(CheckSingleProduct);
        public DelegateCommand<object> CheckRollCommand => new DelegateCommand<object>(CheckRollProduct);

        /// <summary>
        /// Copies the current SelectedAll value onto every row, then recomputes totals. An empty
        /// list is left alone.
        /// </summary>
        private void AllChecked()
        {
            if (BetchInOrOutStockInfos.Any() == false) return;

            foreach (var t in BetchInOrOutStockInfos)
            {
                t.IsSelected = SelectedAll;
            }
            CaleType();
        }

        private DelegateCommand selectedProductCommand;
        private ICommand delectedCommand;
        private ICommand confirmCommand;
        private DelegateCommand allCheckedCommand;
        private bool _selectedAll = false;
        private int _inInventory;
        private decimal _inInvertoryNumber;
        /// <summary>
        /// Total purchase amount of the selected rows as a display string, starting at four
        /// decimals of zero.
        /// </summary>
        private string _totalPrice = "0.0000";
        private ObservableCollection<ComboxItemModel> _inTypeList;
        private ComboxItemModel _selectedItem;
        private ObservableCollection<BetchInOrOutStockInfo> _betchInOrOutStockInfos = new ObservableCollection<BetchInOrOutStockInfo>();
        /// <summary>
        /// 1 when the list is empty, so the order button picks up a parked order. 0 when rows
        /// exist, so it parks them.
        /// </summary>
        private int _orderName = 1;
        private Action<SelectProductModelDto> _fastAction;
        private string orderNumb;
        private bool isShowNumb;
        /// <summary>
        /// Parked batch-out orders as loaded by InitOrder, each deserialized from the order service
        /// with the stored Id.
        /// </summary>
        private List<BatchOrderBase<List<BetchInOrOutStockInfo>>> allOrder = new List<BatchOrderBase<List<BetchInOrOutStockInfo>>>();
        private ICommand batchSelectedClickCmd;
        private ICommand keyBoradCommand;

        /// <summary>
        /// The select-all flag is true only when the list has rows and every row is selected. An
        /// empty list gives false.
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

        public DelegateCommand OutStockCommand => new DelegateCommand(OutStockRecord);

        /// <summary>
        /// Returning true makes Prism reuse this instance, so navigation returns to the same view
        /// model.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Unsubscribes from scans, so barcodes read on other screens do not add rows here.
            _eventAggregator.GetEvent<ScanBarCodeEvent>().Unsubscribe(OnScanBarCode);
        }

        /// <summary>
        /// When the online check fails, it returns before anything is subscribed or reset.
        /// Otherwise it clears the rows, resets the totals, loads parked orders, and points the
        /// static callbacks of ProductGetOrderViewModel at this instance, so the picker reports to
        /// whichever view model navigated there last.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (!OnlineValidUtil.RequireOnline()) return;
            _eventAggregator.GetEvent<ScanBarCodeEvent>().Subscribe(OnScanBarCode);
            BetchInOrOutStockInfos.Clear();
            Init();
            InitOrder();
            ProductGetOrderViewModel.ResultCallback = OnGetOrder;
            ProductGetOrderViewModel.DelectCallback = OnDelectOrder;
            ProductGetOrderViewModel.DelectAll = OnDelectAllOrder;
            FastAction=FastCallBack;
        }

        private void Init()
        {     
            SelectedAll = false;
            OrderName = 1;
            CaleType();
            FillComBox();
        }

        public ObservableCollection<BetchInOrOutStockInfo> BetchInOrOutStockInfos { get => _betchInOrOutStockInfos; set
            {
                if (Equals(_betchInOrOutStockInfos, value)) return;
                _betchInOrOutStockInfos = value;
                OnPropertyChanged(nameof(CheckCommand));
                OnPropertyChanged(nameof(CheckRollCommand));
                OnPropertyChanged(nameof(OrderCommand));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Number of selected rows, set by CaleType.
        /// </summary>
        public int InInventory
        {
            get => _inInventory;
            set
            {
                if (_inInventory == value) return;
                _inInventory = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Sum of the quantities of the selected rows, set by AllPrice. Parking an order stores it
        /// as the order's total count.
        /// </summary>
        public decimal InInvertoryNumber
        {
            get => _inInvertoryNumber;
            set
            {
                if (decimal.Equals(_inInvertoryNumber, value)) return;
                _inInvertoryNumber = value;
                OnPropertyChanged(nameof(OrderCommand));
                OnPropertyChanged();
            }
        }

        public string TotalPrice
        {
            get => _totalPrice;
            set
            {
                if (string.Equals(_totalPrice, value, StringComparison.Ordinal)) return;
                _totalPrice = value;
                OnPropertyChanged(nameof(OrderCommand));
                OnPropertyChanged();
            }
        }
        public bool SelectedAll
        {
            get => _selectedAll;
            set
            {
                if(_selectedAll==value) return;
                _selectedAll = value;
                OnPropertyChanged();

            }
        }
        public ObservableCollection<ComboxItemModel> InTypeList { get => _inTypeList; set
            {
                if (Equals(_inTypeList, value)) return;
                _inTypeList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// InTypeSelectChanged gets the new and the old value before the field is updated, so it
        /// can revert to the old type.
        /// </summary>
        public ComboxItemModel SelectedItem
        {
            get
            {
                return this._selectedItem;
            }
            set
            {
                if (object.Equals(this._selectedItem, value)) return;
                InTypeSelectChanged(value,_selectedItem);                this.SetProperty<ComboxItemModel>(ref this._selectedItem, value, nameof(SelectedItem));

            }
        }



        /// <summary>
        /// Runs on the thread pool. A new InTypeList is assigned right away, while the items are
        /// added and the first is selected on the UI dispatcher. Each item's Id is OperateType when
        /// present, otherwise BusinessType. When the service returns nothing, or an empty list, the
        /// list stays empty and the selected type is left as it was.
        /// </summary>
        private void FillComBox()
        {
            Task.Run(async () => {
                InTypeList = new ObservableCollection<ComboxItemModel>();
                var query = new InvOperateDictReq
                {
                    InvFlag = 1,//出库

                    BusinessMode = 2,//批量出库

                };
                var stockList = await _productStockService.GetOperateDict(query);
                if (stockList != null && stockList.DataList.Count > 0)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        foreach (var item in stockList.DataList)
                            InTypeList.Add(new ComboxItemModel() { Id = (!string.IsNullOrEmpty(item.OperateType)) ? item.OperateType : item.BusinessType?.ToString(), Name = item.OperateName });
                        // Selecting the first type goes through the SelectedItem setter, so an
                        // other type in first place opens the reason view.
                        SelectedItem = InTypeList[0];
                    });
                }
            });
         
        }

        /// <summary>
        /// The action the quick-add view calls with the new product. OnNavigatedTo sets it to
        /// FastCallBack.
        /// </summary>
        private Action<SelectProductModelDto> FastAction { get=> _fastAction; set { if (object.Equals(_fastAction, value)) return; _fastAction = value; OnPropertyChanged(); } }

        /// <summary>
        /// Returns true when no type is selected, or when an other type is selected, in which case
        /// it also opens the reason view. Returns false for an ordinary type.
        /// </summary>
        public bool OrtherViewCheck()
        {
            if (SelectedItem == null)
            {
                return true;
            }
            if (BusinessHelper.OrtherType(SelectedItem.Id))
            {
                //跳转其他入库框
                ShowOrtherView();
                return true;
            }
            else
            {

                return false;
            }
            
        }

        /// <summary>
        /// Passes every type, the current reason and the prompt texts to the type-selection view.
        /// It registers the static callback before navigating, so the view's answer reaches
        /// TypeSelectCallBack.
        /// </summary>
        private void ShowOrtherView()
        {
            var para = new NavigationParameters();
            var typeSelectedPara = new TypeSelectedPara();
            typeSelectedPara.Items = InTypeList.ToList();
            typeSelectedPara.Reason = ortherReson;
            typeSelectedPara.Placeholder = "请输入10字以内的出库类型";
            typeSelectedPara.Title = "选择出库类型";
            para.Add("para",typeSelectedPara);
            TypeSelectedViewModel.CallBack = TypeSelectCallBack;
            _navRegionManager.NavProductRegion("MaskHost", "", "TypeSelectedView", "", "", para);
        }

        /// <summary>
        /// When an other type is picked and no reason has been given yet, a revert to the previous
        /// type is queued at ContextIdle, so the new value is stored first and then undone. The
        /// combo box shows the old type until the reason view returns. The reason view is opened in
        /// both cases.
        /// </summary>
        private void InTypeSelectChanged(ComboxItemModel newComboxItem, ComboxItemModel oldComboxItem)
        {
            if(newComboxItem == null) return;
            if (BusinessHelper.OrtherType(newComboxItem.Id))
            {
                if(string.IsNullOrEmpty(ortherReson))
                {
                    //取消打开
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
                    {
                        Task.Delay(5).Wait();
                        SelectedItem = oldComboxItem;
                    }));
                }
                ShowOrtherView();
            }
        }

        /// <summary>
        /// For an other type, it stores the reason and selects the InTypeList entry with the same
        /// Id, so the selection is an instance from the combo box's own list; with a reason now
        /// set, the setter does not revert it. Any other type is selected directly.
        /// </summary>
        private void TypeSelectCallBack(ComboxItemModel comboxItem , string reason)
        {
            if (BusinessHelper.OrtherType(comboxItem.Id))
            {
                ortherReson = reason;

                var res = InTypeList.Where(x => x.Id == comboxItem.Id).FirstOrDefault();
                SelectedItem = res;
                return;
            }
            SelectedItem = comboxItem;
        }

        /// <summary>
        /// Stops with a toast once the list holds 500 rows, and ignores scans unless the batch
        /// stock-out menu is active. A known barcode adds a row at the top. An unknown 13-character
        /// barcode opens quick-add when fast recording is on; other lengths are ignored. Without
        /// fast recording a toast reports that the product does not exist.
        /// </summary>
        private void OnScanBarCode(string obj)
        {
            if (BetchInOrOutStockInfos.Count == 500) {
                Toast.Show("最多支持500条商品得批量操作");
                return;
            }
            if (_leftNavigation.GetSelectMenu() != MenuType.BetchOutStockView) return;
            try
            {
                if (string.IsNullOrEmpty(obj))
                {
                    return;
                }
                var result = _productAddService.ExistBarCode(obj);
                if (result)
                {
                    AddFastProduct(obj, true);
                }
                else
                {
                    if (ProductSetting.IsFastRecord)
                    {
                        if (obj.Length != 13)
                        {
                            return;
                        }
                        AddProduct(obj);
                    }
                    else
                    {
                        Toast.Show("不存在商品");
                    }
                }
                
            }
            catch (Exception e)
            {
                _logger.Error("搜索商品列表", e);
            }
            _logger.Info("商品盘点收到条码：" + obj);
        }

   
        /// <summary>
        /// Opens the quick-add view in the MaskHost region with the barcode and FastAction. The new
        /// product comes back through FastCallBack.
        /// </summary>
        public void AddProduct(string barCode)
        {
            var para = new NavigationParameters();
            para.Add(Consts.ProductBarCode, barCode);
            para.Add("Action", FastAction);
             _navRegionManager.NavProductRegion("MaskHost", "快速建档", "FastAddProductView", "", "", para);
        }

        /// <summary>
        /// Ignores a spec that already has a row. Otherwise it inserts the new product at the top
        /// and recomputes.
        /// </summary>
        private void FastCallBack(SelectProductModelDto item)
        {
            var model = BetchInOrOutStockInfos.Where(t => t.SpcId == item.SpecId).FirstOrDefault();
            if (model != null)
            {
                return;
            }
            AddBatchInfo(item,true);
            RefshSelectState();
            CaleType();
        }

        

        /// <summary>
        /// Searches products with the barcode text and keeps only an exact barcode match. Unlike
        /// AddBatchInfo, the purchase price comes from the product's PurPrice rather than the sale
        /// price mode, and the FIFO batch has no remaining amount set. A spec that is already
        /// listed is skipped.
        /// </summary>
        private void AddFastProduct(string obj, bool first=false)
        {
            var list = _productService.QueryProductByName(obj);
            var model = list.FirstOrDefault(t => t.BarCode == obj);

            if (model != null)
            {
                var _res = BetchInOrOutStockInfos.Where(t => t.SpcId == model.SpecId).FirstOrDefault();
                if (_res != null)
                {
                    return;
                }
                var bmodel = new BetchInOrOutStockInfo
                {
                    Id = model.Id,
                    ProductName = model.pName,
                    SpcId = model.SpecId,
                    Batch = new QueryBatchList_InventoryBatch { batchNo = "先进先出" },
                    CurrentStock = model.invQuantity,
                    InStockNumber = "1",
                    Price = model.SalePrice,
                    PurPrice = model.PurPrice.ToString("F4"),
                    UnitName = model.puName,
                    CoverImageAddress = model.CoverImageAddress,
                    BarCode = model.BarCode,
                    IsSelected = true,
                    AllPriceCallBack = AllPrice,
                    WeightWay = (int)model.WeightWay,
                    FirstInOut = "先进先出"
                };

                if (first)
                {
                    BetchInOrOutStockInfos.Insert(0, bmodel);
                }
                else
                {
                    BetchInOrOutStockInfos.Add(bmodel);
                }
               

                RefshSelectState();
                CaleType();
            }
        }

        /// <summary>
        /// Recomputes everything derived from the rows: the selected count, the totals, the badge
        /// flag (shown when parked orders exist) and OrderName (1 for an empty list, 0 otherwise).
        /// </summary>
        private void CaleType()
        {
            var list = BetchInOrOutStockInfos.Where(t => t.IsSelected);
            InInventory = list.Count();
            AllPrice();
            if (AllOrder.Count > 0)
            {
                IsShowNumb = true;
            }
            else { IsShowNumb = false; }
            if (BetchInOrOutStockInfos.Count == 0)
            {
                OrderName = 1;
            }
            else { OrderName = 0; }
        }

        /// <summary>
        /// Public because every row calls it through AllPriceCallBack when its values change.
        /// TotalPrice is the sum of PurPriceSubtotal over selected rows, formatted by
        /// TostringFormat.
        /// </summary>
        public void AllPrice()
        {
            var list = BetchInOrOutStockInfos.Where(t => t.IsSelected);
            // Rows with an empty quantity or text that is not a number count as 0.
            InInvertoryNumber = list.Sum(t => t.InStockNumber.ToDecimal());
            TotalPrice = list.Sum(t => t.PurPriceSubtotal).TostringFormat();
        }
        public DelegateCommand OrderCommand { get => new DelegateCommand(OrderMethod); }

        public int OrderName { get => _orderName; set
            {
                if (_orderName == value) return;
                _orderName = value;
                OnPropertyChanged(nameof(OrderCommand));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Count of parked orders shown on the badge. It is updated only when InitOrder finds
        /// orders; otherwise IsShowNumb hides it.
        /// </summary>
        public string OrderNumb { get => orderNumb; set
            {
                if (string.Equals(orderNumb, value, StringComparison.Ordinal)) return;
                orderNumb = value;
                OnPropertyChanged();
            }
        }

        public bool IsShowNumb { get => isShowNumb; set {
                if (isShowNumb == value) return;
                isShowNumb = value;
                OnPropertyChanged();
            }
        }
        public List<BatchOrderBase<List<BetchInOrOutStockInfo>>> AllOrder { get => allOrder; set {
                if (Equals(allOrder, value)) return;
                allOrder = value;
                OnPropertyChanged(nameof(CheckCommand));
                OnPropertyChanged(nameof(CheckRollCommand));
                OnPropertyChanged(nameof(OrderCommand));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reloads parked batch-out orders from the order service. Each stored value is
        /// JSON-deserialized and given the stored record's Id, which OnGetOrder and OnDelectOrder
        /// use to find it.
        /// </summary>
        private void InitOrder()
        {
            AllOrder.Clear();
            var order = _productOrderService.GetAllOrder(OrderEnum.BatchOutInventoryOrder);
            if (order != null && order.Count > 0)
            {
                OrderNumb = order.Count().ToString();
                IsShowNumb = true;
                foreach (var item in order)
                {
                    var getOrder = JsonConvert.DeserializeObject<BatchOrderBase<List<BetchInOrOutStockInfo>>>(item.Value);
                    getOrder.Id = item.Id;
                    AllOrder.Add(getOrder);
                }
            }
            else
            {
                IsShowNumb = false;
            }

        }

        /// <summary>
        /// With rows present (OrderName 0), it parks the whole list, selected and unselected rows
        /// alike, with its totals and creator, then clears the screen and reloads orders. Otherwise
        /// it picks up: with no parked orders it shows a toast, with exactly one it restores that
        /// order directly, and with several it shows previews in ProductGetOrderView.
        /// </summary>
        private void OrderMethod()
        {
            if (OrderName == 0)
            {
                BatchOrderBase<List<BetchInOrOutStockInfo>> order = new BatchOrderBase<List<BetchInOrOutStockInfo>>
                {
                    CreateUserName = Global.UserInfo.merchantName,
                    Numb = InInvertoryNumber,
                    TotalPrice = TotalPrice,
                    Data = BetchInOrOutStockInfos.ToList(),
                    CreateDateTime = DateTime.Now
                };

                _productOrderService.Registration(OrderEnum.BatchOutInventoryOrder, JsonConvert.SerializeObject(order));

                BetchInOrOutStockInfos.Clear();
                CaleType();
                InitOrder();
            }
            else
            {
                if (AllOrder.Count <= 0)
                {
                    Toast.Show("暂无可取单");
                    return;
                }
                else if (AllOrder.Count == 1)
                {
                    OnGetOrder(AllOrder[0].Id);
                }
                else {
                    var showPosOrderItems = new List<ShowPosOrderItem>();
                    foreach (var item in AllOrder)
                    {
                        var showPosOrderItem = new ShowPosOrderItem { Id = item.Id, Date = item.CreateDateTime.ToString(), Person = item.CreateUserName, TotalCount = item.Numb, TotalPrice = item.TotalPrice };
                        showPosOrderItem.OrderItems = new List<OrderItem>();

                        // At most four preview lines per order: the first three show a product
                        // name and quantity, the fourth is an ellipsis. Six rows give three
                        // products and "..."; two rows give both products.
                        var orderCount = item.Data.Select(t => t.IsSelected == true).Count();
                        orderCount = Math.Min(orderCount, 4);
                        for (int i = 0; i < orderCount; i++)
                        {
                            var orderItem = item.Data[i];
                            if (i < 3)
                            {
                                showPosOrderItem.OrderItems.Add(new OrderItem { Name = orderItem.ProductName, Count = orderItem.InStockNumber, EllipsisVisibility = Visibility.Collapsed });
                            }
                            else
                            {
                                showPosOrderItem.OrderItems.Add(new OrderItem { Name = "...", EllipsisVisibility = Visibility.Visible });
                            }

                        }
                        // An order with a single preview line has its total hidden.
                        if (showPosOrderItem.OrderItems.Count == 1)
                        {
                            showPosOrderItem.TotalVisibility = Visibility.Collapsed;
                        }
                        showPosOrderItems.Add(showPosOrderItem);
                    }
                    var para = new NavigationParameters();
                    para.Add("Orders", showPosOrderItems);
                    _navRegionManager.NavProductRegion("MaskHost", "取单", "ProductGetOrderView", "", "", para);
                }
                
            }
        }


        /// <summary>
        /// Removes one parked order by id through PickUpOrder, without restoring it, then reloads
        /// the list.
        /// </summary>
        private void OnDelectOrder(long obj)
        {
            _productOrderService.PickUpOrder(obj);
            InitOrder();
        }

        /// <summary>
        /// Reloads current product data for the parked specs, so stock and prices are fresh, while
        /// keeping each row's saved selection, batch and quantity. The purchase price is chosen
        /// again by sale price mode even when a specific batch was saved. Specs the product query
        /// no longer returns are dropped, and restored rows are appended to any rows already
        /// present.
        /// </summary>
        private void OnGetOrder(long obj)
        {
            OrderName = 0;
            var order = AllOrder.FirstOrDefault(t => t.Id == obj);

            var products = _productService.QueryProductByIds(order.Data.Select(t => t.SpcId));
            LoadingWindowHelper.ShowLoading("");
            try
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    foreach (var item in products)
                    {
                        var orderSelected = order.Data.FirstOrDefault(t => t.SpcId == item.SpecId);
                        var data = new BetchInOrOutStockInfo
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
                            IsSelected = orderSelected.IsSelected,
                            AllPriceCallBack = AllPrice
                        };
                        data.Batch = orderSelected.Batch;
                        data.InStockNumber = orderSelected.InStockNumber;
                        if (Global.InventoryCache != null && Global.InventoryCache.SalePriceMode == 1)
                        {
                            data.PurPrice = data.LastPurchasePrice.ToString("0.0000");
                        }
                        else
                        {
                            data.PurPrice = data.AvgPurchasePrice.ToString("0.0000");
                        }
                        BetchInOrOutStockInfos.Add(data);
                    }
                })).Completed += (sender, e) => {
                    RefshSelectState();
                    CaleType();
                    LoadingWindowHelper.CloseLoading();
                };
                // The parked order is removed and the list reloaded right after the row building
                // is queued, before the rows are actually added on the dispatcher.
                _productOrderService.PickUpOrder(obj);
                InitOrder();
            }
            catch (Exception e)
            {
                LoadingWindowHelper.CloseLoading();
                _logger.Error("批量出库取单异常：" + e?.ToString());
            }
        }

        /// <summary>
        /// Deletes every parked batch-out order, then reloads so the badge hides.
        /// </summary>
        private void OnDelectAllOrder()
        {
            _productOrderService.ClearUpOrder(OrderEnum.BatchOutInventoryOrder);
            InitOrder();
        }
        /// <summary>
        /// Opens the stock records view in the main second region, filtered to batch stock-out.
        /// </summary>
        public void OutStockRecord()
        {
            var para = new NavigationParameters();
            para.Add("opType", BusinessTypeEnum.BatchOut);
            _navRegionManager.NavProductRegion("MainSecondRegion", "出库记录", "RecordsView", "", "", para);
        }

        /// <summary>
        /// Any row, selected or not, counts as unfinished work.
        /// </summary>
        public bool NeedHangOrder()
        {
            return BetchInOrOutStockInfos.Count > 0;
        }

        /// <summary>
        /// Parks through OrderMethod. That branch parks only while OrderName is 0, which CaleType
        /// sets whenever the list has rows.
        /// </summary>
        public void HangOrder()
        {
            OrderMethod();
        }
    }
}
