/*
 * Drives a product detail screen in a Prism WPF application. On navigation it takes a product id
 * and a JSON payload, rebuilds a ProductInfo, and loads the detail record, labels, tags, barcodes,
 * child products or stock figures into one bound DataModel. Tags, barcodes and child products are
 * fetched on background tasks and copied back through the WPF dispatcher, while stock and supplier
 * lookups run in async void methods, so DataModel fills in at different times after OnNavigatedTo
 * returns. Commands open other views through the navigation region manager, or call the detail
 * service to delete the product or switch its shelf status after an online check and a
 * confirmation dialog. The view model also listens for a refresh event carrying a price and
 * quantity, and publishes list refresh, focus and inventory update events.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Dtos.Product;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Product.Controls.Controls;
using Product.Core.Enums;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Core.Interfaces.Stock;
using Product.Core.Models;
using Product.Core.Models.Request;
using Product.Detail.Model;
using Product.Detail.Views;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Utils;
using Product.Model;
using Product.Model.Request;
using Product.Model.Response;
using Product.Service;
using Newtonsoft.Json;


namespace Product.Detail.ViewModels
{
    public class ProductDetailViewModel : ProductBaseViewModel,INavigationAware
    {
        private readonly IContainerProvider _containerProvider;
        private IEventAggregator _eventAggregator;
        private IRegionManager _regionManager;
        private readonly INavRegionManager _navRegionManager;
        private readonly IProductDetailInfoService _productDetailInfoService;
        private readonly IProductStockService _productStockService;
        private DelegateCommand _priceChangedHistoryCommand;
        private DelegateCommand _productInventoryCommand;
        private DelegateCommand _deleteCommand;
        private DelegateCommand _withdrawCommand;
        private DelegateCommand _printLabelCommand;
        private DelegateCommand _updateCommand;
        private DelegateCommand _showAllCodesCommand;
        private DelegateCommand<string> _popupMessageCommand;
        /// <summary>
        /// Holds every value the view binds to. It is created once in the constructor and then
        /// changed in place by every load, so reloads must clear its lists and flags rather than
        /// replace it.
        /// </summary>
        private ProductDetailInfoModel _dataModel;
        private string _title;
        private DelegateCommand _cancelCommand;

        /// <summary>
        /// Each command setter skips the change notification when the same instance is assigned
        /// again. All commands are assigned once in the constructor.
        /// </summary>
        public DelegateCommand PriceChangedHistoryCommand
        {
            get { return _priceChangedHistoryCommand; }
            set { if (Equals(_priceChangedHistoryCommand, value)) return;
                _priceChangedHistoryCommand = value;
                RaisePropertyChanged(nameof(PriceChangedHistoryCommand)); }
        }

        public DelegateCommand ProductInventoryCommand
        {
            get { return _productInventoryCommand; }
            set { if (Equals(_productInventoryCommand, value)) return;
                _productInventoryCommand = value;
                RaisePropertyChanged(nameof(ProductInventoryCommand)); }
        }

      
        public DelegateCommand DeleteCommand
        {
            get { return _deleteCommand; }
            set { if (Equals(_deleteCommand, value)) return;
                _deleteCommand = value;
                RaisePropertyChanged(nameof(DeleteCommand)); }
        }

        public DelegateCommand WithdrawCommand
        {
            get { return _withdrawCommand; }
            set { if (Equals(_withdrawCommand, value)) return;
                _withdrawCommand = value;
                RaisePropertyChanged(nameof(WithdrawCommand)); }
        }

        public DelegateCommand PrintLabelCommand
        {
            get { return _printLabelCommand; }
            set { if (Equals(_printLabelCommand, value)) return;
                _printLabelCommand = value;
                RaisePropertyChanged(nameof(PrintLabelCommand)); }
        }

        public DelegateCommand UpdateCommand
        {
            get { return _updateCommand; }
            set { if (Equals(_updateCommand, value)) return;
                _updateCommand = value;
                RaisePropertyChanged(nameof(UpdateCommand)); }
        }

        public DelegateCommand ShowAllCodesCommand
        {
            get { return _showAllCodesCommand; }
            set { if (Equals(_showAllCodesCommand, value)) return;
                _showAllCodesCommand = value;
                RaisePropertyChanged(nameof(ShowAllCodesCommand)); }
        }

        public DelegateCommand<string> PopupMessageCommand
        {
            get { return _popupMessageCommand; }
            set { if (Equals(_popupMessageCommand, value)) return;
                _popupMessageCommand = value;
                RaisePropertyChanged(nameof(PopupMessageCommand)); }
        }
        public ProductDetailInfoModel DataModel
        {
            get { return _dataModel; }
            set { if (Equals(_dataModel, value)) return;
                _dataModel = value;RaisePropertyChanged(nameof(DataModel));}
        }

        public string Title
        {
            get { return _title; }
            set { if (_title == value) return;
                _title = value;RaisePropertyChanged(nameof(Title));}
        }
        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand; }
            set { if (Equals(_cancelCommand, value)) return;
                _cancelCommand = value;
                RaisePropertyChanged(nameof(CancelCommand)); }
        }

        /// <summary>
        /// Dependencies come from the container. Here the commands are wired to their methods, and
        /// ProductDetailInfoRefreshEvent is routed to RefreshInvNumPrice.
        /// </summary>
        public ProductDetailViewModel(IContainerProvider containerProvider,
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            INavRegionManager navRegionManager,
            IProductDetailInfoService productDetailInfoService,
            IProductStockService productStockService)
        {
            _productStockService = productStockService;
            _containerProvider = containerProvider;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _navRegionManager = navRegionManager;
            _productDetailInfoService = productDetailInfoService;
            
            PriceChangedHistoryCommand = new DelegateCommand(PriceChangedHistoryMethod);
            ProductInventoryCommand = new DelegateCommand(ProductInventoryMethod);
            DeleteCommand = new DelegateCommand(DeleteMethod);
            WithdrawCommand = new DelegateCommand(WithdrawMethod);
            PrintLabelCommand = new DelegateCommand(PrintLabelMethod);
            UpdateCommand = new DelegateCommand(UpdateMethod);
            ShowAllCodesCommand = new DelegateCommand(ShowAllCodesMethod);
            PopupMessageCommand = new DelegateCommand<string>(PopupMessageMethod);
            CancelCommand = new DelegateCommand(CancelMethod);
            // DataModel must exist before any navigation, because OnNavigatedTo writes into it
            // directly.
            DataModel = new ProductDetailInfoModel();
            _eventAggregator.GetEvent<ProductDetailInfoRefreshEvent>().Subscribe(RefreshInvNumPrice);
        }

        /// <summary>
        /// Profit rate is (SalePrice − PurPrice) / SalePrice × 100, stored as text with no rounding
        /// and no percent sign. For a sale price of 10 and a purchase price of 6 this gives 40. A
        /// zero sale price stores "0" instead of dividing by zero, and a missing detail record
        /// leaves everything untouched. It runs again wherever PurPrice changes.
        /// </summary>
        private void ReComputeProfitRate()
        {
            if (DataModel.ProductDetailInfo != null)
            {
                if (DataModel.ProductDetailInfo.SalePrice.ToDecimal() != 0)
                {
                    DataModel.ProductDetailInfo.ProfitRate = (((DataModel.ProductDetailInfo.SalePrice.ToDecimal() -
                                                                DataModel.ProductDetailInfo.PurPrice.ToDecimal()) /
                                                               DataModel.ProductDetailInfo.SalePrice
                                                                   .ToDecimal()) * 100).ToString();
                }
                else
                {
                    DataModel.ProductDetailInfo.ProfitRate = "0";
                }
            }
        }

        public void LoadData()
        {
            // Fetches the detail record synchronously, using the Id and SpecId that OnNavigatedTo
            // set. If the service returns null, the profit step does nothing and none of the
            // derived display fields below are touched.
            DataModel.ProductDetailInfo = _productDetailInfoService.GetProductDetailInfo(DataModel.Id.ToString(),DataModel.SpecId);

            ReComputeProfitRate();

            if (DataModel.ProductDetailInfo != null)
            {
                DataModel.GoodsBitmapImage =
                    ResourceUtil.BuildOssmapImageUrl(DataModel.ProductDetailInfo.CoverImageAddress);
                // The batch and expiry switches become display text meaning enabled or disabled.
                // OverSellFlag arrives as a string, and only "1" counts as true.
                DataModel.BatchFlagStr = DataModel.ProductDetailInfo.BatchFlag ? "已开启" : "已关闭";
                DataModel.ExpireStr = DataModel.ProductDetailInfo.Expire ? "已开启" : "已关闭";
                DataModel.OverSellFlag = DataModel.ProductDetailInfo.OverSellFlag == "1" ? true : false;
                // SpStatus 0 shows 上架 and any other value shows 下架. Shelves therefore names the
                // action WithdrawMethod will send, not the current state.
                if (DataModel.ProductDetailInfo.SpStatus == 0)
                {
                    DataModel.Shelves = "上架";
                }
                else
                {
                    DataModel.Shelves = "下架";
                }
                // InitLabelData must run before InitChildProduct, because it sets
                // IsCombinationProduct, which decides whether child products or stock figures are
                // loaded.
                InitLabelData();
                InitChildProduct();
            }
        }

        public void InitLabelData()
        {
            // Cleared first so that labels from an earlier product do not pile up when this
            // instance is reused. Label ids: 1 weighing, 2 counting, 3 combination, 4 multi-spec.
            DataModel.LabelList.Clear();
            switch (DataModel.ProductDetailInfo.PType)
            {
                /// <summary>
                ///     单一商品
                /// </summary>
                case 0:
                    DataModel.IsCombinationProduct = false;
                    DataModel.IsWeightGoods = false;
                    break;
                // Type 1 gets exactly one label: WeightWay 1 marks it as weighed goods, and any
                // other value as counted. IsCombinationProduct is not assigned in this branch, so
                // it keeps the value that OnNavigatedFrom reset.
                case 1:
                    //weightWay 1 称重，否则计数
                    if (DataModel.ProductDetailInfo.WeightWay == 1)
                    {
                        DataModel.IsWeightGoods = true;
                        DataModel.LabelList.Add(new ComboBoxInfo() { Id = "1", Name = "称重" });
                    }
                    else //计数
                    { 
                        DataModel.LabelList.Add(new ComboBoxInfo() { Id = "2", Name = "计数" });
                    }
                    
                    break;
                case 2:
                    DataModel.IsCombinationProduct = true;
                    DataModel.LabelList.Add(new ComboBoxInfo() { Id = "3", Name = "组合" });
                    // A combination is also treated as weighed goods when SlaveProductType is the
                    // string "11". In that case the weighing label is added after the combination
                    // label.
                    if (DataModel.ProductDetailInfo.SlaveProductType == "11")
                    {
                        DataModel.IsWeightGoods = true;
                        DataModel.LabelList.Add(new ComboBoxInfo() { Id = "1", Name = "称重" });
                    }

                    break;
                // Types 3 and 4 leave both flags as they were. Type 4 and unknown types add no
                // label.
                case 3:
                    DataModel.LabelList.Add(new ComboBoxInfo() { Id = "4", Name = "多规格" });
                    break;
                case 4:
                    break;
                default:
                    break;
            }
            
            DataModel.TagList.Clear();
            // Tags are fetched off the UI thread, then added through the dispatcher because
            // TagList is bound to the view. Null or empty tag strings are skipped, and every tag
            // gets Id "1".
            Task.Run(() =>
            {
                var tags = _productDetailInfoService.GetTagsById(DataModel.Id.ToString(), DataModel.SpecId);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    foreach (var item in tags)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            DataModel.TagList.Add(new ComboBoxInfo() { Id = "1", Name = item });
                        }
                    }
                });
            });

            //底部的margin
            if (DataModel.LabelList.Any() || DataModel.TagList.Any())
            {
                // The second row's bottom margin is dropped when the label or tag list has
                // entries; otherwise it is 10 below.
                DataModel.Row2Margin = new Thickness(0);
            }
            else
            {
                DataModel.Row2Margin = new Thickness(0, 0, 0, 10);
            }

            // Reset so that the += concatenation below starts from empty text.
            DataModel.BarCodes = string.Empty;
            Task.Run(() =>
            {
                var barCodeItems = _productDetailInfoService.SelectBarCode(DataModel.ProductDetailInfo.SpecId);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // With more than one code, all codes are joined with 、. For example,
                    // ["A","B","C"] gives "A、B、C", and because there are more than two codes the
                    // view-all link is shown. CodeString keeps the list for ShowAllCodesMethod.
                    // With exactly two codes the link stays hidden.
                    if (barCodeItems != null && barCodeItems.Count > 1)
                    {
                        foreach (string item in barCodeItems)
                        {
                            DataModel.BarCodes += item + "、";
                        }

                        DataModel.BarCodes = DataModel.BarCodes.TrimEnd(new[] { '、' });
                        DataModel.IsShowViewCode = barCodeItems.Count > 2 ? true : false;
                        DataModel.CodeString = barCodeItems;
                    }

                    else
                    {
                        // With zero or one fetched code, the record's own BarCode is used. Only
                        // when BarCode is empty and the list has an entry does the first fetched
                        // code take its place.
                        if (string.IsNullOrEmpty(DataModel.ProductDetailInfo.BarCode) && barCodeItems.IsNotNullAndEmpty())
                        {
                            DataModel.BarCodes = barCodeItems?[0];
                        }
                        else
                        {
                            DataModel.BarCodes = DataModel.ProductDetailInfo.BarCode;
                        }

                        DataModel.IsShowViewCode = false;
                    }
                });
            });
        }

        public void InitChildProduct()
        {
            // Combination products load their components into GoodsList on a background task.
            // Other products get stock figures and the last supplier instead. Both branches return
            // before their data arrives.
            if (DataModel.IsCombinationProduct)
            {
                Task.Run(() =>
                {
                    var ChildProduct = _productDetailInfoService.GetChildProductInfo(DataModel.Id.ToString(), DataModel.SpecId);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (ChildProduct != null)
                        {
                            DataModel.GoodsList.Clear();
                            foreach (var item in ChildProduct)
                            {
                                // Each component becomes a ProductInfo. SlaveNum is also copied as
                                // text into SlaveNumStr, and the cover address is turned into an
                                // image URL.
                                DataModel.GoodsList.Add(new ProductInfo
                                {
                                    Id = item.Id, 
                                    Name = item.pName, 
                                    SelectBarCode=item.BarCode,
                                    SalePrice=item.SalePrice,
                                    SlaveNum = item.SlaveNum,
                                    SlaveNumStr = item.SlaveNum.ToString(),
                                    Unit=item.puName,
                                    GoodsBitmapImage = ResourceUtil.BuildOssmapImageUrl(item.CoverImageAddress)
                                });
                            }
                        }
                    });
                });
            }
            else
            {
                //1、单一商品加载库存 & 上次进货价 
                QueryStockQuantity();
                //2、加载上次供应商
                GetLastSupplier();
            }
        }

        
        private async void QueryStockQuantity()
        {
            // Requests inventory for the single spec id of ProductInfo and reads only the first
            // returned entry. Because it is async void, InitChildProduct cannot await it or
            // observe when it finishes.
            InvBatchInfoReq invBatchInfoReq = new InvBatchInfoReq();
            invBatchInfoReq.productSpecIdList = new List<long>() { DataModel.ProductInfo.SpecId };
            var results = await _productStockService.GetBatchInventory(invBatchInfoReq);
            if (results != null && results.InventoryInfoReq != null && results.InventoryInfoReq.Any())
            {
                _productStockService.UpdateCoverBatchSync(results.InventoryInfoReq);
                // Figures are written to both the detail record and ProductInfo. ProductInfo is
                // the object that UpdateMethod and PrintLabelMethod pass on.
                DataModel.ProductDetailInfo.Inventory = results.InventoryInfoReq[0].InvQuantity;
                DataModel.ProductInfo.InvQuantity = results.InventoryInfoReq[0].InvQuantity;
                DataModel.ProductInfo.AveragePurchasePrice = results.InventoryInfoReq[0].AvgPurchasePrice.ToDecimal();
                DataModel.ProductDetailInfo.AvgPurchasePrice = results.InventoryInfoReq[0].AvgPurchasePrice.ToDecimal().ToString("N4");
                // The purchase price used for profit depends on the cached sale price mode. Mode 1
                // takes the last purchase price at two decimals. Any other mode, or a missing
                // cache, takes the average price at four decimals, so an average of 3.14159
                // becomes "3.1416".
                if (Global.InventoryCache != null && Global.InventoryCache.SalePriceMode == 1)
                {
                    DataModel.ProductDetailInfo.PurPrice=results.InventoryInfoReq[0].LastPurchasePrice.ToDecimal().ToString("N2");
                }
                else
                {
                    DataModel.ProductDetailInfo.PurPrice=results.InventoryInfoReq[0].AvgPurchasePrice.ToDecimal().ToString("N4");
                }

                // The profit rate is recomputed because PurPrice just changed. The fetched entries
                // are then published on UpdataInventoryInfoEvent.
                ReComputeProfitRate();
                _eventAggregator.GetEvent<UpdataInventoryInfoEvent>().Publish(results.InventoryInfoReq);
                
            }
            else
            {
                // With no inventory data, every stock and price figure is set to zero so that no
                // values remain from an earlier product.
                DataModel.ProductDetailInfo.Inventory = "0";
                DataModel.ProductInfo.InvQuantity = "0";
                DataModel.ProductInfo.AveragePurchasePrice = 0m;
                DataModel.ProductDetailInfo.AvgPurchasePrice = "0";
                DataModel.ProductDetailInfo.PurPrice = "0";
            }
            
        }

        //加载最近的供应商
        protected async void GetLastSupplier()
        {
            // The stock list service is resolved from the container on each call. Supplier fields
            // are written only when a supplier with an id comes back; otherwise the record keeps
            // what the detail service returned.
            var invSupplier = await _containerProvider.Resolve<IProductStockList>()
                .GetLastSupplier(DataModel.ProductDetailInfo.Id, DataModel.ProductDetailInfo.SpecId);
            if (invSupplier != null)
            {
                if (invSupplier.SupplierId != null)
                {
                    DataModel.ProductDetailInfo.SupplierId = invSupplier.SupplierId.ToString();
                    DataModel.ProductDetailInfo.SupplierName = invSupplier.SupplierName;
                }
            }
        }

        //历史
        public void PriceChangedHistoryMethod()
        {
            // Only the product id goes to the price history view, which opens in the MaskHost
            // region.
            var navigationParameters = new NavigationParameters();
            navigationParameters.Add("productId",DataModel.Id);
            
            _navRegionManager.NavProductRegion("MaskHost", 
                "", "ProductPriceHistoryInfoView","","",navigationParameters);
        }
        //盘点
        public  void ProductInventoryMethod()
        {
            // Stocktaking stops if the online check fails. Otherwise the full detail record is
            // serialized to JSON and handed over under the key "jsondata".
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }

            var jsondata= JsonConvert.SerializeObject(DataModel.ProductDetailInfo);
            var navigationParameters = new NavigationParameters();
            navigationParameters.Add("jsondata",jsondata);
           
            _navRegionManager.NavProductRegion("MaskHost", 
                "", "MakeAnInventoryView","","",navigationParameters);
        }
        
        /// <summary>
        /// Handles ProductDetailInfoRefreshEvent, whose payload is "price,quantity". For "12.5,30",
        /// both average and purchase price become 12.5, InvQuantity becomes 30, and profit is
        /// recomputed. An empty payload is ignored; a payload without a comma makes strArr[1]
        /// throw.
        /// </summary>
        private void RefreshInvNumPrice(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                var strArr = str.Split(',');
                DataModel.ProductDetailInfo.AvgPurchasePrice = strArr[0];
                DataModel.ProductDetailInfo.PurPrice = strArr[0];
                DataModel.ProductDetailInfo.InvQuantity = strArr[1];
                ReComputeProfitRate();
            }
        }

        //全部编码
        public void AllCodeMethod()
        {
        }

        //删除
        public async  void DeleteMethod()
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }

            // Asks for confirmation and shows the product name. Only a true dialog result
            // proceeds, so closing the dialog counts as cancelling.
            var cancelDialogResult = ShowTip(customTitle: "确认删除？", tipText1: "确认删除商品",
                tipText2: DataModel.ProductDetailInfo.PName, tipText3: "吗？", confirmText: "确认删除");

            if (cancelDialogResult == true)
            {
                LoadingWindowHelper.ShowLoading("删除中");
                var ids = GetProductId();
                var result = await DeleteProducts(ids);
                LoadingWindowHelper.CloseLoading();
                // On success the detail region is closed, GoodGetFocusEvent is published, and the
                // product list is told to refresh.
                if (result.Success)
                {
                    ToastShow("删除商品成功");
                    _navRegionManager.CloseNavMaskHostRegion("MainSecondRegion",
                        "ProductDetailView", false);
                    _eventAggregator.GetEvent<GoodGetFocusEvent>().Publish();
                    _eventAggregator.GetEvent<RefreshProductListEvent>().Publish(true);
                }
                else
                { 
                    await Task.Delay(200);
                    if (result.Data != null)
                    {
                        // Data.Type chooses the reply. Type 1 shows the server's message. Type 2
                        // reports product relationships in a second dialog, and if that dialog
                        // returns true the delete is retried with deleteConfirmFlag set. Other
                        // types show nothing. When Data is null, the top-level Message is shown
                        // instead.
                        switch (result.Data.Type)
                        {
                            case 1:
                                ToastShow(result.Data.Msg);
                                break;
                            case 2:
                                var cancelDialogResult2 = ShowTip(customTitle: "提示", tipText1: "多个商品",
                                    tipText2: "存在商品关系", tipText3: "，无法删除，请先解除关系后再进行操作", confirmText: "我知道了",
                                    cancelText: "商品关系");
                                if (cancelDialogResult2 == true)
                                {
                                    var resultConfirm = await DeleteProducts(ids, true);
                                    if (resultConfirm.Success)
                                    {
                                        ToastShow("删除商品成功");
                                        _navRegionManager.CloseNavMaskHostRegion("MainSecondRegion",
                                            "SecondView", false);
                                        _eventAggregator.GetEvent<GoodGetFocusEvent>().Publish();
                                        _eventAggregator.GetEvent<RefreshProductListEvent>().Publish(true);
                                    }
                                }

                                break;
                        }
                    }
                    else
                    {
                        ToastShow(result.Message);
                    }
                }
            }
        }

        public void ToastShow(string message)
        {
            // Dispatcher.Invoke lets this be called from any thread; on the UI thread it runs
            // immediately.
            Application.Current.Dispatcher.Invoke(() =>
            {
                MiveDor.Cashier.Common.Toast.Toast.Show(message, MessageBoxImage.None);
            });
        }

        //显示弹窗
        public bool? ShowTip(string customTitle, string tipText1,
            string tipText2, string tipText3, string confirmText, string cancelText = "")
        {
            // Shows a modal ShowMessageDialog. The third text line is always visible, and the
            // cancel button keeps its default text unless cancelText is given. The result is
            // ShowDialog's nullable bool, which callers compare with true.
            var showMessageDialog = new ShowMessageDialog();
            showMessageDialog.CustomTitle = customTitle;
            showMessageDialog.TipText1 = tipText1;
            showMessageDialog.TipText2 = tipText2;
            showMessageDialog.TipText3 = tipText3;
            showMessageDialog.TipTxt3TextVisVisibility = Visibility.Visible;
            showMessageDialog.ConfirmText = confirmText;
            if (!string.IsNullOrEmpty(cancelText))
            {
                showMessageDialog.CancelText = cancelText;
            }

            return showMessageDialog.ShowDialog();
        }

        //删除商品
        public async Task<ProductResBase<ProductDeleteResultModel>> DeleteProducts(List<long> productIds,
            bool deleteConfirmFlag=false)
        {
            var openProductIdsReq = new OpenProductIdsReq();
            openProductIdsReq.productIds = productIds;
            // The flag is written only when true, so a first attempt leaves the request field at
            // its default.
            if (deleteConfirmFlag)
            {
                openProductIdsReq.deleteConfirmFlag = deleteConfirmFlag;
            }
            
            return await _productDetailInfoService.DeleteProductsAsync(openProductIdsReq);
        }
        //上下架
        public async void WithdrawMethod()
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }

            // Dialog and loading texts are built from Shelves; for example, SpStatus 0 gives
            // 确认上架？. SpStatus 0 sends On and any other value sends Off.
            var cancelDialogResult = ShowTip(customTitle: $"确认{DataModel.Shelves}？", tipText1: $"确认{DataModel.Shelves}商品",
                tipText2: DataModel.ProductDetailInfo.PName, tipText3: "吗？", confirmText: "确认");
            if (cancelDialogResult == true)
            {
                LoadingWindowHelper.ShowLoading($"{DataModel.Shelves}中");
                OpenBatchUpdateStatusReq openBatchUpdateStatusReq = new OpenBatchUpdateStatusReq();
                openBatchUpdateStatusReq.pStatus = DataModel.ProductDetailInfo.SpStatus == 0
                    ? ProductStatusType.On
                    : ProductStatusType.Off;
                openBatchUpdateStatusReq.productIds = GetProductId();

                var results = await _productDetailInfoService.UndercarriageProductAsync(openBatchUpdateStatusReq);
                LoadingWindowHelper.CloseLoading();
                // On success the local SpStatus and Shelves are flipped without reloading, so the
                // next press sends the opposite status. A failed call only closes the loading
                // window.
                if (results.Success)
                {
                    if (DataModel.ProductDetailInfo.SpStatus == 0)
                    {
                        ToastShow("上架成功");
                        DataModel.ProductDetailInfo.SpStatus = 1;
                        DataModel.Shelves = "下架";
                    }
                    else
                    {
                        ToastShow("下架成功");
                        DataModel.ProductDetailInfo.SpStatus = 0;
                        DataModel.Shelves = "上架";
                    }

                    _eventAggregator.GetEvent<RefreshProductListEvent>().Publish(true);
                }
            }
        }

        //打印吊牌
        public void PrintLabelMethod()
        {
            // The label printing view takes a list, so the single ProductInfo is wrapped in one.
            // This command runs no online check.
            List<ProductInfo> productInfos = new List<ProductInfo>();
            productInfos.Add(DataModel.ProductInfo);
            var navigationParameters = new NavigationParameters();
            navigationParameters.Add("labelInfo",productInfos);
            _navRegionManager.NavProductRegion("MaskHost",
                "标签打印", "LabelPrintingView", "", "", navigationParameters);
        }

        //修改
        public void UpdateMethod()
        {
            // Editing requires the online check. It passes the ProductInfo built in OnNavigatedTo,
            // not the detail record, to AddProductView in MainSecondRegion under the title 编辑商品.
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }

            var navigationParameters = new NavigationParameters();
            navigationParameters.Add("ProductInfo",DataModel.ProductInfo);
            _navRegionManager.NavProductRegion("MainSecondRegion",
                "编辑商品", "AddProductView", "", "", navigationParameters);
        }

        public void ShowAllCodesMethod()
        {
            // Lists CodeString one code per line. Each code is followed by \r\n, then the trailing
            // \n and \r are trimmed, so ["A","B"] becomes "A\r\nB". CodeString is assigned only
            // when more than one barcode was fetched.
            ClearTipText();
            DataModel.IsOpen = true;
            foreach (var item in DataModel.CodeString)
            {
                DataModel.TipText += $"{item}\r\n";
            }
            DataModel.TipText = DataModel.TipText.Trim('\n').Trim('\r');
        }

        public void PopupMessageMethod(string msgType)
        {
            // Each message type sets its own text and opens its own popup. ClearTipText closes all
            // popups first, so at most one is open at a time. Type "1" shows the formula that
            // ReComputeProfitRate uses. Unknown types leave every popup closed and the text empty.
            ClearTipText();
            switch (msgType)
            {
                case "1": //毛利率
                    DataModel.TipText = $"毛利率=（零售价-进货价）/零售价*100%";
                    DataModel.IsOpenProfitRate = true;
                    break;
                case "2": //批次管理
                    DataModel.TipText =
                        $"启用后，商品入库将生产新的批次，并按照先进先出原则进行消耗，适用于需要严格追踪和管理库存的商户";
                    DataModel.IsOpenBatchFlag = true;
                    break;
                case "3": //保质期
                    DataModel.TipText = $"启用后，保质期为必填项，如商品临期将预警提示";
                    DataModel.IsOpenExpire = true;
                    break;
                default:
                    break;
            }
        }
        
        public void CancelMethod()
        {
            // Closes the detail view and publishes GoodGetFocusEvent, the same pair of steps that
            // follows a successful delete.
            _navRegionManager.CloseNavMaskHostRegion("MainSecondRegion",
                "ProductDetailView", false);
            _eventAggregator.GetEvent<GoodGetFocusEvent>().Publish();
        }
        
        private void ClearTipText()
        {
            // Resets every popup flag and TipText, the single text field all popups share.
            DataModel.IsOpen = false;
            DataModel.IsOpenProfitRate = false;
            DataModel.IsOpenBatchFlag = false; 
            DataModel.IsOpenExpire = false;
            DataModel.TipText = string.Empty;
        }

        #region
        /// <summary>
        /// The delete and status services take a list of ids; this builds a one-element list
        /// holding DataModel.Id.
        /// </summary>
        private List<long> GetProductId()
        {
            List<long> productIds = new List<long>();
            productIds.Add(DataModel.Id);
            return productIds;
        }
        #endregion
        
        #region 导航
        
        /// <summary>
        /// Returning true makes Prism reuse this instance whenever this view is navigated to. State
        /// must therefore be reset in OnNavigatedFrom and reloaded in OnNavigatedTo.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }
        
        /// <summary>
        /// Clears the type flags that InitLabelData sets only for some product types, so the next
        /// product does not inherit them.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            DataModel.IsCombinationProduct = false;
            DataModel.IsWeightGoods = false;
            DataModel.IsShowViewCode = false;
        }
        
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Reads productId, isStock, data and Title from the navigation parameters. Without
            // data, nothing is loaded. When isStock is true, the JSON is a ProductStockExtendDto
            // that is mapped field by field into a new ProductInfo; otherwise the JSON is a
            // ProductInfo itself.
            DataModel.Id = navigationContext.Parameters.GetValue<long>("productId");
            var isStock = navigationContext.Parameters.GetValue<bool>("isStock");
            string jsondata = navigationContext.Parameters.GetValue<string>("data");
            Title = navigationContext.Parameters.GetValue<string>("Title");
            if (!string.IsNullOrEmpty(jsondata))
            {
                if (!isStock)
                {
                    DataModel.ProductInfo =
                        JsonConvert.DeserializeObject<ProductInfo>(jsondata);
                }
                else
                {
                    var data = JsonConvert.DeserializeObject<ProductStockExtendDto>(jsondata);
                    
                    DataModel.ProductInfo = new ProductInfo();
                    DataModel.ProductInfo.Id = data.ProductId;
                    DataModel.ProductInfo.SpecId = data.SpecId;
                    DataModel.ProductInfo.Name = data.pName;
                    DataModel.ProductInfo.SelectBarCode = data.BarCode;
                    DataModel.ProductInfo.Unit = data.puName;
                    DataModel.ProductInfo.GoodsBitmapImage =
                        ResourceUtil.BuildOssmapImageUrl(data.CoverImageAddress);
                    DataModel.ProductInfo.PType = data.pType;
                    DataModel.ProductInfo.WeightWay = (int)data.WeightWay;
                    DataModel.ProductInfo.SalePrice = data.SalePrice;
                    DataModel.ProductInfo.VipPrice = data.VipPrice;
                    DataModel.ProductInfo.InvQuantity = data.invQuantity.ToString();
                    DataModel.ProductInfo.AveragePurchasePrice =data.AvgPurchasePrice;
                }

                // SpecId is stored as text for the service calls, and LoadData then fetches
                // everything else.
                DataModel.SpecId = DataModel.ProductInfo.SpecId.ToString();
                LoadData();
            }
        }

        #endregion
    }
}
