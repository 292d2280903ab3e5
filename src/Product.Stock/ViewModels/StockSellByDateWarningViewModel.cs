/*
 * Runs a per-product warning settings panel in the MaskHost region, with a stock-level tab and a
 * shelf-life tab. OnNavigatedTo fills DataModel from JSON passed as a navigation parameter.
 * QueryWarnInfo then checks the global warning switches, fetches the product's current settings
 * and opens one tab through StockWarn or SellByDateWarn. Ok builds an InvAuthoritySettingReq from
 * the active tab, saves it and closes the panel on success. The view captured by LoadedCommand is
 * used for focus and for the production-date picker flow of SelectDateMethod, Cancel and Confirm.
 */
using System;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using Prism.Regions;
using Prism.Ioc;
using Product.Core.Interfaces;
using Product.Infrastructure.Extensions;
using Product.Model;
using Product.Stock.Model;
using Product.Core;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Events;
using MiveDor.Cashier.Dtos.Product;
using Prism.Mvvm;
using Product.Stock.Views;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using Product.Model.Request;
using Product.Model.Response;
using Product.Controls.Controls;

namespace Product.Stock.ViewModels
{
    public class StockSellByDateWarningViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly IContainerProvider _containerProvider;
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly INavRegionManager _navRegionManager;
        private readonly IProductStockService _productStockService;

        private StockSellByDateWarningView _currentView;

        private InvAuthorityInfoModel _dataModel;

        public InvAuthorityInfoModel DataModel
        {
            get { return _dataModel; }
            set
            {
                if (object.Equals(_dataModel, value))
                    return;
                _dataModel = value;
                // Replacing the model raises the command properties too, so bindings fetch new
                // command objects along with the new model.
                OnPropertyChanged(nameof(StockWarnCommand));
                OnPropertyChanged(nameof(SellByDateWarnCommand));
                OnPropertyChanged(nameof(SelectDateCommand));
                OnPropertyChanged(nameof(CancelCommand));
                OnPropertyChanged(nameof(ConfirmCommand));
                OnPropertyChanged(nameof(DataModel));
            }
        }

        private bool isStockShelfLift;

        /// <summary>
        /// 是否货架上限
        /// </summary>
        public bool IsStockShelfLift
        {
            get { return isStockShelfLift; }
            set
            {
                if (isStockShelfLift == value)
                    return;

                // SetProperty stores the value and raises PropertyChanged. The copy in DataModel
                // is then kept in step, and turning the limit off moves focus to the quantity box.
                SetProperty(ref isStockShelfLift, value);

                if (DataModel != null)
                {
                    DataModel.IsStockShelfLift = value;

                    SetTextFocus();
                }

                OnPropertyChanged(nameof(StockWarnCommand));
            }
        }

        public DelegateCommand<StockSellByDateWarningView> LoadedCommand
        {
            get
            {
                return new DelegateCommand<StockSellByDateWarningView>(LoadedMethod);
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public DelegateCommand CloseCommand
        {
            get
            {
                return new DelegateCommand(Close);
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        public DelegateCommand OkCommand
        {
            get
            {
                return new DelegateCommand(Ok);
            }
        }

        /// <summary>
        /// 库存预警
        /// </summary>
        public DelegateCommand StockWarnCommand
        {
            get
            {
                return new DelegateCommand(StockWarn);
            }
        }

        /// <summary>
        /// 保质期预警
        /// </summary>
        public DelegateCommand SellByDateWarnCommand
        {
            get
            {
                return new DelegateCommand(SellByDateWarn);
            }
        }

        /// <summary>
        /// 选中日期
        /// </summary>
        public DelegateCommand SelectDateCommand
        {
            get
            {
                return new DelegateCommand(SelectDateMethod);
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        public DelegateCommand CancelCommand
        {
            get
            {
                return new DelegateCommand(Cancel);
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        public DelegateCommand ConfirmCommand
        {
            get
            {
                return new DelegateCommand(Confirm);
            }
        }

        public StockSellByDateWarningViewModel(
            IContainerProvider containerProvider,
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            INavRegionManager navRegionManager,
            IProductStockService productStockService
            )
        {
            _containerProvider = containerProvider;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _navRegionManager = navRegionManager;
            _productStockService = productStockService;

            // The model must exist before InitData runs, because InitData fills its unit list.
            DataModel = new InvAuthorityInfoModel();//数据模型初始化

            InitData();//数据模型初始化
        }

        private void LoadedMethod(StockSellByDateWarningView currentView)
        {
            _currentView = currentView;
        }

        /// <summary>
        /// 数据模型初始化
        /// </summary>
        private void InitData()
        {
            // Clearing first leaves the list with exactly the three units, Ids 1 to 3, and the one
            // with Id 1 becomes the default selection.
            DataModel.SellByDateList.Clear();

            DataModel.SellByDateList.Add(new LabelInfo { Id = 1, Name = "年" });
            DataModel.SellByDateList.Add(new LabelInfo { Id = 2, Name = "个月" });
            DataModel.SellByDateList.Add(new LabelInfo { Id = 3, Name = "天" });

            DataModel.SelectSellByDate = DataModel.SellByDateList.FirstOrDefault();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void Close()
        {
            // Removes this view from the MaskHost region by its view name.
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "StockSellByDateWarningView", false);
        }

        /// <summary>
        /// 确定
        /// </summary>
        private async void Ok()
        {
            // Only the active tab's fields are sent. The stock tab sends its values without
            // asking, while the shelf-life tab first shows a confirmation and returns without
            // saving unless ShowDialog returns true.
            var req = new InvAuthoritySettingReq();

            if (DataModel.IsCheckStockWarnBtn)
            {
                req.CustomSafetyQuantity = DataModel.InvAuthorityInfo.CustomSafetyQuantity;
                // The value "1" is sent when the shelf limit is on, and "2" when it is off.
                req.InventoryWarning = DataModel.IsStockShelfLift ? "1" : "2";
            }
            else
            {
                var confirmDialog = new ShowMessageDialog() { CustomTitle = "确认修改", CustomText = "修改后，商品保质期状态将在次日更新" };
                var flag = confirmDialog.ShowDialog();
                if (flag == true)
                {
                    req.CustomShelfLife = DataModel.InvAuthorityInfo.CustomShelfLife;
                    req.ExpireDays = DataModel.InvAuthorityInfo.ExpireDays;
                    // ExpireType is sent as the selected unit's Id in string form, the same code
                    // SellByDateWarn matches when it loads.
                    req.ExpireType = DataModel.SelectSellByDate.Id.ToString();
                    req.ProductionDate = DataModel.ProductionDate;

                    // The three flags map back to the codes SellByDateWarn reads: closed is "0",
                    // shelf life is "1" and custom is "2". If none of them is set,
                    // ShelfLifeWarning is not assigned on the request.
                    if (DataModel.IsCloseExpire)
                    {
                        req.ShelfLifeWarning = "0";
                    }
                    else if (DataModel.IsExpireShelfLife)
                    {
                        req.ShelfLifeWarning = "1";
                    }
                    else if (DataModel.IsCustomExpire)
                    {
                        req.ShelfLifeWarning = "2";
                    }
                }
                else
                {
                    return;
                }
            }

            req.ProductSpecId = DataModel.SpecId;

            LoadingWindowHelper.ShowLoading("预警设置中");
            var response = await _productStockService.SetSingleProductStock(req);
            LoadingWindowHelper.CloseLoading();
            await Task.Delay(200);

            // On success, a toast is shown after the 200 ms pause and the panel closes. On
            // failure, the server message is shown only when one is present, and the panel stays
            // open.
            if (response != null && response.Success)
            {
                Toast.Show("商品预警设置成功");

                Close();//关闭页面
            }
            else if (!string.IsNullOrEmpty(response?.Message))
            {
                Toast.Show(response?.Message);
            }
        }

        /// <summary>
        /// 库存预警
        /// </summary>
        private void StockWarn()
        {
            // Switches to the stock tab and loads its controls from InvAuthorityInfo.
            DataModel.IsCheckStockWarnBtn = true;
            DataModel.IsCheckSellByDateWarnBtn = false;

            //以下下拉是否必选
            switch (DataModel.InvAuthorityInfo.InventoryWarning)
            {
                // Only "1" and "2" change IsStockShelfLift. Any other value keeps the previous
                // setting, and the property setter also copies the value into DataModel.
                case "1":
                    IsStockShelfLift = true;
                    break;

                case "2":
                    IsStockShelfLift = false;
                    break;
                default: break;
            }

            //显示非称重商品时过滤小数点后面的数据
            if (!DataModel.IsWeighWay && !string.IsNullOrEmpty(DataModel.InvAuthorityInfo.CustomSafetyQuantity))
            {
                // The text is cut at the first dot, so "12.50" becomes "12" while "12" stays
                // unchanged. The value in InvAuthorityInfo itself is overwritten, so Ok later
                // sends the shortened text.
                int pointIndex = DataModel.InvAuthorityInfo.CustomSafetyQuantity.IndexOf('.');
                if (pointIndex >= 0)
                {
                    DataModel.InvAuthorityInfo.CustomSafetyQuantity = DataModel.InvAuthorityInfo.CustomSafetyQuantity.Substring(0, pointIndex);
                }
            }

            SetTextFocus();
        }

        /// <summary>
        /// 保质期预警
        /// </summary>
        private void SellByDateWarn()
        {
            DataModel.IsCheckStockWarnBtn = false;
            DataModel.IsCheckSellByDateWarnBtn = true;

            //以下下拉是否必选
            DataModel.SelectSellByDate = DataModel.SellByDateList?.Find(f => f.Id == DataModel.InvAuthorityInfo.ExpireType.ToInt());
            // ExpireType is converted with ToInt and matched to a unit Id. When nothing matches,
            // the unit with Id 3 is selected.
            if (DataModel.SelectSellByDate == null)
            {
                DataModel.SelectSellByDate = DataModel.SellByDateList?.Find(f => f.Id == 3);
            }

            // Codes "0", "1" and "2" each set one flag to true, and any other code sets none. The
            // other flags are not cleared here.
            switch (DataModel.InvAuthorityInfo.ShelfLifeWarning)
            {
                case "0":
                    DataModel.IsCloseExpire = true;
                    break;

                case "1":
                    DataModel.IsExpireShelfLife = true;
                    break;

                case "2":
                    DataModel.IsCustomExpire = true;
                    break;
            }

            // The stored date is rewritten as yyyy-MM-dd and split into Year, Month and Day. If
            // TryParse fails, dateTime keeps DateTime.MinValue, which gives "0001-01-01".
            if (!string.IsNullOrEmpty(DataModel.InvAuthorityInfo?.ProductionDate))
            {
                DateTime.TryParse(DataModel.InvAuthorityInfo.ProductionDate, out DateTime dateTime);

                DataModel.ProductionDate = dateTime.ToString("yyyy-MM-dd");
                DataModel.Year = dateTime.Year;
                DataModel.Month = dateTime.Month;
                DataModel.Day = dateTime.Day;
            }
            else
            {
                DataModel.ProductionDate = string.Empty;
            }
        }

        /// <summary>
        /// 获取预警信息
        /// </summary>
        private async void QueryWarnInfo()
        {
            // The tab buttons are hidden first, and Verify turns them on only when both switches
            // are on. When IsShowStockWarn is set, which happens on the singlewarn path, the
            // switch check is skipped and a generic title is used.
            DataModel.IsVisTabBtn = false;

            if (!DataModel.IsShowStockWarn)
            {
                if (!Verify())
                    return;
            }
            else
            {
                DataModel.TitleText = "预警";
            }

            var req = new InvAuthorityInfoReq();
            req.productSpecId = DataModel.SpecId;

            // A null response or empty Data leaves a new default settings object, so the tab
            // methods read from that object.
            var response = await _productStockService.GetSingleProductStock(req);
            if (response != null && !string.IsNullOrEmpty(response.Data))
            {
                DataModel.InvAuthorityInfo = JsonConvert.DeserializeObject<InvAuthorityInfoResultModel>(response.Data);
            }
            else
            {
                DataModel.InvAuthorityInfo = new InvAuthorityInfoResultModel();
            }

            // The first clause implies the second, so the stock tab opens whenever the cache
            // exists with InventoryWarning on. In every other case, including a null cache, the
            // shelf-life tab opens.
            if ((Global.InventoryCache != null && Global.InventoryCache.InventoryWarning && Global.InventoryCache.WarningDaysType) || (Global.InventoryCache != null && Global.InventoryCache.InventoryWarning))
            {
                StockWarn();
            }
            else
            {
                SellByDateWarn();
            }
        }

        /// <summary>
        /// Returns false only when the cache is null or both switches are off, after closing the
        /// panel and showing a toast. With both switches on it shows the tab buttons, and with one
        /// on it sets the title for that tab.
        /// </summary>
        private bool Verify()
        {
            //验证库存预警、保质期预警的开关
            if (Global.InventoryCache != null && Global.InventoryCache.InventoryWarning && Global.InventoryCache.WarningDaysType)
            {
                DataModel.IsVisTabBtn = true;
            }
            else if (Global.InventoryCache != null && Global.InventoryCache.InventoryWarning)
            {
                DataModel.TitleText = "库存预警";
            }
            else if (Global.InventoryCache != null && Global.InventoryCache.WarningDaysType)
            {
                DataModel.TitleText = "保质期预警";
            }
            else
            {
                Close();
                Toast.Show("请先开启库存或保质期预警");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 选中日期方法
        /// </summary>
        private void SelectDateMethod()
        {
            // Opens the picker and, when a production date exists, copies that text into
            // SelectDate so the picker starts on it.
            DataModel.IsShowDateTime = true;
            if (!string.IsNullOrEmpty(DataModel.ProductionDate))
            {
                DateTime.TryParse(DataModel.ProductionDate, out DateTime dateTime);

                //初始化日期控件时间
                DataModel.SelectDate = DataModel.ProductionDate;
            }
        }

        /// <summary>
        /// 日期控件回调方法
        /// </summary>
        /// <param name="dt"></param>
        private void SelectDateCallBack(DateTime dt)
        {
            DataModel.ProductionDate = dt.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel()
        {
            // Hides the picker and leaves ProductionDate unchanged.
            DataModel.IsShowDateTime = false;
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void Confirm()
        {
            // Commits the picker's value before SelectDate is read. The chosen day is compared at
            // midnight against DateTime.Now, so today is accepted, while tomorrow is rejected with
            // the picker left open and ProductionDate unchanged.
            _currentView.dsPicker.SetDateTime();
            DataModel.SelectDate = _currentView.dsPicker.SelectDate.ToString("yyyy-MM-dd");
            if (DataModel.SelectDate.ToDateTime() > DateTime.Now)
            {
                Toast.Show("生产日期不能大于当前时间");
                return;
            }

            DataModel.ProductionDate = DataModel.SelectDate;
            DataModel.IsShowDateTime = false;
        }

        /// <summary>
        /// 设置光标焦点
        /// </summary>
        private void SetTextFocus()
        {
            // Uses _currentView, so it depends on LoadedCommand having run. When the shelf limit
            // is on, nothing is focused.
            if (!IsStockShelfLift)
            {
                _currentView.txtCustomSafeQuantity.Focus();
                _currentView.txtCustomSafeQuantity.SelectAll();
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this instance, so DataModel and its values carry
            // over between navigations unless OnNavigatedTo replaces them.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // With the flag cleared, a later navigation without jsondata goes through the switch
            // check in Verify.
            DataModel.IsShowStockWarn = false;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The singlewarn value picks the JSON shape: false reads a ProductStockExtendDto and
            // true reads a ReplenishInfo. An empty jsondata keeps the previous product, and
            // QueryWarnInfo runs in every case.
            var singleWarn = navigationContext.Parameters.GetValue<bool>("singlewarn");

            var jsonData = navigationContext.Parameters.GetValue<string>("jsondata");

            if (!string.IsNullOrEmpty(jsonData))
            {
                if (!singleWarn)
                {
                    var product = JsonConvert.DeserializeObject<ProductStockExtendDto>(jsonData);
                    DataModel.ProductId = product.ProductId;
                    DataModel.SpecId = product.SpecId;
                    DataModel.PName = product.pName;
                    DataModel.BarCode = product.BarCode;
                    DataModel.CoverImageAddress = product.CoverImageAddress;
                    DataModel.GoodsBitmapImage = ResourceUtil.BuildOssmapImageUrl(product.CoverImageAddress);
                    DataModel.BatchFlag = product.BatchFlag;
                    DataModel.WeightWay = product.WeightWay;
                    DataModel.PType = product.pType;
                    // A pType of 1 marks a weighed product, whose safety quantity StockWarn leaves
                    // with its decimals.
                    DataModel.IsWeighWay = (product.pType == 1) ? true : false;
                    DataModel.IsShowStockWarn = false;
                }
                else
                {
                    var product = JsonConvert.DeserializeObject<ReplenishInfo>(jsonData);
                    DataModel.ProductId = product.ProductId;
                    DataModel.SpecId = product.ProductSpecId;
                    DataModel.PName = product.ProductName;
                    DataModel.BarCode = product.ProductBarCode;
                    DataModel.CoverImageAddress = product.CoverImageAddress;
                    DataModel.GoodsBitmapImage = product.GoodsBitmapImage;
                    // Setting this flag makes QueryWarnInfo skip Verify and use the generic title.
                    DataModel.IsShowStockWarn = true;
                }
            }

            QueryWarnInfo();
        }
    }
}
