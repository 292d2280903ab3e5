/*
 * Runs a stock-in form for a single product: it holds the supplier, quantity, purchase price and
 * production date, shows derived totals, and submits one inbound line. When Init receives a
 * product, it clears the supplier and date, schedules a delayed lookup of that product's last
 * supplier, and seeds the price and a quantity of "1". Each change to the quantity or price reruns
 * ComputeProfit, which needs StockInfo from the base class. The price lives both as text
 * (PurPrice) and as a number (PurPriceValue), and UpdatePurPriceDisplay rewrites the text
 * depending on focus. On submit, the code checks online status and the inputs, posts the request,
 * and on success updates local inventory, publishes a refresh event and resets the form.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Dtos.Product;
using System.Linq;
using Prism.Commands;
using Product.Core.Interfaces;
using Prism.Regions;
using System.Windows.Input;
using MiveDor.Cashier.Common.Share;
using Product.Model;
using Prism.Events;
using Product.Infrastructure.Extensions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Globalization;
using System.Runtime.ConstrainedExecution;
using Product.Core.Interfaces.Stock;
using Product.Model.Stock;
using Product.Infrastructure;
using Product.Infrastructure.Enums;
using Product.Infrastructure.Utils;
using MiveDor.Cashier.Common.Toast;
using Product.Model.Response;
using Product.Stock.Business;

namespace Product.Stock.ViewModels.Single
{
    public class WarehouseInViewModel : StockSingleBaseViewModel
    {
        #region 属性

        /// <summary>
        /// The parsed price behind the PurPrice text. ComputeProfit, VerifyPara and the request
        /// read this number, never the text.
        /// </summary>
        private decimal? _purPriceValue;
        private string _purPrice;
        /// <summary>
        /// The last focus state passed to UpdatePurPriceDisplay. The PurPriceValue setter reuses it
        /// so the rewritten text matches whether the field is being edited.
        /// </summary>
        private bool _isPurPriceFocused;

        public ComboxItemModel Supplier
        {
            get => _supplier;
            set
            {
                if (Object.Equals(_supplier, value))
                {
                    return;
                }
                SetProperty(ref _supplier, value);
            }
        }

        private ComboxItemModel _supplier;

        /// <summary>
        /// Quantity kept as text. Each distinct value reruns ComputeProfit, so the total follows
        /// every keystroke or weighing result.
        /// </summary>
        public string StoreInNum
        {
            get => _storeInNum;
            set
            {
                if (string.Equals(this._storeInNum, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref _storeInNum, value);
                ComputeProfit();
            }
        }

        private string _storeInNum;

        public string TotalMoney
        {
            get => _totalMoney;
            set
            {
                if (string.Equals(this._totalMoney, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref _totalMoney, value);
            }
        }

        private string _totalMoney;

        public string Profit
        {
            get => _profit;
            set
            {
                if (string.Equals(this._profit, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref _profit, value);
            }
        }

        private string _profit;

        public string ProfitRate
        {
            get => _profitRate;
            set
            {
                if (string.Equals(this._profitRate, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref _profitRate, value);
            }
        }

        private string _profitRate;

        /// <summary>
        /// Set only by ComputeProfit: visible when the margin is 20% or lower, collapsed otherwise
        /// or when no margin can be computed.
        /// </summary>
        public Visibility ProfitVisibility
        {
            get => _profitVisibility;
            set
            {
                if (_profitVisibility == value)
                {
                    return;
                }
                SetProperty(ref _profitVisibility, value);
            }
        }

        private Visibility _profitVisibility;

        public string ProduceDate
        {
            get => _produceDate;
            set
            {
                if (string.Equals(this._produceDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref _produceDate, value);
            }
        }
        private string _produceDate;

        public string PurPrice
        {
            get => _purPrice;
            set
            {
                // Returning on equal text stops repeated bindings from reparsing and recomputing.
                if (_purPrice == value) return;

                _purPrice = value;
                RaisePropertyChanged(nameof(PurPrice));

                // 尝试解析数值
                if (decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var decimalValue))
                {
                    if (_purPriceValue != decimalValue)
                    {
                        _purPriceValue = decimalValue;
                        RaisePropertyChanged(nameof(PurPriceValue));
                    }
                }
                else if (string.IsNullOrWhiteSpace(value) && _purPriceValue.HasValue)
                {
                    _purPriceValue = null;
                    RaisePropertyChanged(nameof(PurPriceValue));
                }

                // Runs even when the number did not change, so the display is refreshed after each
                // edit of the text.
                ComputeProfit(); // 重新计算利润
            }
        }

        /// <summary>
        /// A numeric assignment does not go through the PurPrice setter. It recomputes profit and
        /// regenerates the text itself, so no parse round trip happens.
        /// </summary>
        public decimal? PurPriceValue
        {
            get => _purPriceValue;
            set
            {
                if (Nullable.Equals(_purPriceValue, value)) return;

                if (SetProperty(ref _purPriceValue, value))
                {
                    ComputeProfit();
                    UpdatePurPriceDisplay(_isPurPriceFocused);
                }
            }
        }
        #endregion

        #region Command

        public ICommand SelectDateCommand
        { get; private set; }
        public ICommand WarehouseInCmd
        { get; private set; }
        public ICommand SupplierSelectedClickCmd
        { get; private set; }
        #endregion

        /// <summary>
        /// Cancels a pending supplier lookup; QueryLastSupplier replaces it each time a product is
        /// loaded.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();

        /// <summary>
        /// The setters called in InitData reach ComputeProfit, which exits at once while StockInfo
        /// is still null.
        /// </summary>
        public WarehouseInViewModel(IEventAggregator eventAggregator, IProductStockService productStockService,
            INavRegionManager navRegionManager, IProductStockList productStockList)
            : base(eventAggregator, productStockService, navRegionManager, productStockList)
        {
            InitCommand();
            InitData();
        }

        public override WarehouseBussnissType GetBussnissType()
        {
            return WarehouseBussnissType.入库;
        }

        /// <summary>
        /// A weighed value becomes the quantity text and so reruns ComputeProfit.
        /// </summary>
        public override void GetWeightBack(string str)
        {
            StoreInNum = str;
        }
        private void InitCommand()
        {
            WarehouseInCmd = new DelegateCommand(WarehouseInMethod);
            SelectDateCommand = new DelegateCommand(SelectDateMethod);
            SupplierSelectedClickCmd = new DelegateCommand(SupplierSelectedClickMethod);
        }

        public override void Init(ProductStockExtendDto product, bool isLastPrice)
        {
            // Hides any low-margin warning left from the previous product before anything else; a
            // null product is passed to the base only, and the form is otherwise unchanged.
            ProfitVisibility = Visibility.Collapsed;
            if (product == null)
            {
                base.Init(product, isLastPrice);
                return;
            }

            // 清除供应商下拉框中已选的内容
            Supplier = null;
            // Cleared first so the previous product's supplier and date do not show during the 500
            // ms lookup delay or after a lookup that finds nothing.
            ProduceDate = null;
            // 设置供应商
            QueryLastSupplier(product);
            // Runs before the price and quantity are set, so the ComputeProfit calls those setters
            // trigger happen after the base has handled the product.
            base.Init(product, isLastPrice);

            // isLastPrice chooses the last purchase price, otherwise the average one.
            decimal price = isLastPrice
                ? product?.LastPurchasePrice.ToDecimal(0m, NumberStyles.Currency) ?? 0m
                : product?.AvgPurchasePrice.ToDecimal(0m, NumberStyles.Currency) ?? 0m;

            PurPriceValue = price;
            // A quantity of 1 makes the total equal the unit price, e.g. a price of 8 shows a
            // total of 8.0000.
            StoreInNum = "1";
        }

        /// <summary>
        /// Cancelling the previous source means that when products are switched quickly, only the
        /// latest product's lookup can still assign Supplier.
        /// </summary>
        private void QueryLastSupplier(ProductStockExtendDto product)
        {
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            var token = _cts.Token;
            // Cancellation during the delay ends the background task before the dispatcher is
            // reached.
            Task.Run(async () =>
                     {
                         // 等待 500ms，支持被取消
                         await Task.Delay(500, token);

                         token.ThrowIfCancellationRequested(); // 防止中途被取消
                         // The async lambda runs on the UI thread, so the Supplier assignment
                         // after the await also lands there.
                         System.Windows.Application.Current.Dispatcher.Invoke(new Action(async () =>
                         {
                             // A failed lookup leaves Supplier at the null set in Init.
                             try
                             {
                                 var supplier = await GetLastSupplier(product);
                                 // Checked again because a newer Init may cancel the token while
                                 // the lookup is awaited.
                                 if (!token.IsCancellationRequested)
                                 {
                                     Supplier = supplier;
                                 }
                             }
                             catch (Exception)
                             {
                             }
                         }));
                     }, token);
        }

        /// <summary> 设置供应商
        /// </summary>
        protected async Task<ComboxItemModel> GetLastSupplier(ProductStockExtendDto product)
        {
            if (product == null) return null;

            var supplier = await _productStockList.GetLastSupplier(product.ProductId, product.SpecId);
            if (supplier != null)
            {
                // A supplier record without an id yields null rather than an item with an empty
                // Id.
                if (supplier.SupplierId != null)
                {
                    return new ComboxItemModel
                    {
                        Id = supplier.SupplierId.ToString(),
                        Name = supplier.SupplierName
                    };
                }
            }

            return null;
        }


        /// <summary>
        /// Stops ComputeProfit from being entered again while it is running.
        /// </summary>
        private bool isComputing = false;

        /// <summary>
        /// Example: price 8, quantity "3", SalePrice 10 gives total 24.0000, profit 2.0000 (per
        /// unit, not multiplied by the quantity) and rate 20.00%. Because 20 is not above 20, the
        /// warning becomes visible.
        /// </summary>
        private void ComputeProfit()
        {
            // 避免递归和空指针异常
            if (isComputing || StockInfo == null) return;

            isComputing = true;

            // 初始化显示
            TotalMoney = "-";
            Profit = "-";
            ProfitRate = "-";
            ProfitVisibility = Visibility.Collapsed;

            if (!_purPriceValue.HasValue || string.IsNullOrEmpty(StoreInNum) ||
                !decimal.TryParse(StoreInNum, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal qty))
            {
                // The flag must be cleared before this early return, or every later call would
                // exit at once.
                isComputing = false;
                return;
            }
            var purPrice = _purPriceValue.Value;

            // 计算并更新显示文本
            TotalMoney = (purPrice * qty).ToString("0.0000");
            Profit = (StockInfo.SalePrice - purPrice).ToString("0.0000");

            // Avoids division by zero; with a SalePrice of 0 or less, the rate stays "-" and the
            // warning stays hidden.
            if (StockInfo.SalePrice > 0)
            {
                decimal rate = (StockInfo.SalePrice - purPrice) / StockInfo.SalePrice * 100;
                ProfitRate = $"{rate:0.00}%";
                ProfitVisibility = rate > 20 ? Visibility.Collapsed : Visibility.Visible;
            }


            isComputing = false;
        }

        /// <summary>
        /// While focused, the text is filled with the raw value only when empty, so typed text is
        /// not disturbed. When unfocused, the value is rounded to 4 places and shown with 2 to 4
        /// decimals.
        /// </summary>
        public void UpdatePurPriceDisplay(bool isFocused)
        {
            // ✅ 设置焦点状态
            _isPurPriceFocused = isFocused;

            if (isFocused)
            {
                if (string.IsNullOrEmpty(_purPrice) && _purPriceValue.HasValue)
                {
                    _purPrice = _purPriceValue.Value.ToString(CultureInfo.InvariantCulture);
                }
            }
            else if (!_purPriceValue.HasValue)
            {
                _purPrice = string.Empty;
            }
            else
            {
                // Examples: 5 gives "5.00", 5.1 gives "5.10", 5.125 gives "5.125", and 5.12345
                // rounds to 5.1235 and gives "5.1235".
                var rounded = Math.Round(_purPriceValue.Value, 4, MidpointRounding.AwayFromZero);

                if (rounded % 1 == 0)
                    _purPrice = rounded.ToString("F2", CultureInfo.CurrentCulture);
                else if ((rounded * 100) % 1 == 0)
                    _purPrice = rounded.ToString("F2", CultureInfo.CurrentCulture);
                else if ((rounded * 1000) % 1 == 0)
                    _purPrice = rounded.ToString("F3", CultureInfo.CurrentCulture);
                else
                    _purPrice = rounded.ToString("F4", CultureInfo.CurrentCulture);
            }

            // The field is written directly and only a change notice is raised, so the PurPrice
            // setter does not reparse or recompute.
            RaisePropertyChanged(nameof(PurPrice));
        }

        private void SupplierSelectedClickMethod()
        {
            var parameters = new NavigationParameters();
            parameters.Add("Supplier", Supplier);
            // The static callback is set before navigating, so the selection made in that view
            // comes back to SelectSupplierCallBack.
            ViewModels.Common.SupplierSelectedViewModel.CallBack = SelectSupplierCallBack;
            _navRegionManager.NavProductRegion("MaskHost", "供应商选择", "SupplierSelectedView", "", "", parameters);
        }

        private void SelectSupplierCallBack(ComboxItemModel item)
        {
            Supplier = item;
        }

        private void SelectDateMethod()
        {

            var parameters = new NavigationParameters();
            // Passes the current date text converted to a DateTime so the picker can start from
            // it.
            parameters.Add("Date", ProduceDate.ToDateTime());
            ViewModels.Common.DateSelectedViewModel.CallBack = SelectDateCallBack;
            _navRegionManager.NavProductRegion("MaskHost", "日期选择", "DateSelectedView", "", "", parameters);
        }

        private void SelectDateCallBack(DateTime dt)
        {
            // This yyyy-MM-dd text is also what is sent as producedDate.
            ProduceDate = dt.ToString("yyyy-MM-dd");
        }
        /// <summary>
        /// Checks run in order and only the first failure shows a toast. Example: a quantity of "0"
        /// or "-2" is rejected, and so is a price of null or 0.
        /// </summary>
        private bool VerifyPara()
        {
            if (Supplier == null)
            {
                Toast.Show("请选择供应商");
                return false;
            }
            if (SelectedItem == null)
            {
                Toast.Show("请选择入库类型");
                return false;
            }
            if (StoreInNum.ToDecimal(0m, NumberStyles.Currency) <= 0)
            {
                Toast.Show("请输入入库数量");
                return false;
            }
            if (_purPriceValue == null || _purPriceValue <= 0)
            {
                Toast.Show("请输入有效的进货单价");
                return false;
            }

            return true;
        }

        private void InitData()
        {
            ProduceDate = "";
            if (InTypeList.IsNotNullAndEmpty())
            {
                SelectedItem = InTypeList[0];
            }
            ortherReson = "";

            // The quantity is cleared before the price, so ComputeProfit leaves every figure at
            // "-".
            StoreInNum = "";
            PurPrice = "";
            // Needed because PurPrice returns early when its text is already empty, and would then
            // keep the old number.
            _purPriceValue = null;
        }

        /// <summary>
        /// async void: exceptions other than those caught around the request are not returned to
        /// the caller.
        /// </summary>
        private async void WarehouseInMethod()
        {
            if (!OnlineValidUtil.RequireOnline())
            {
                return;
            }
            if (!VerifyPara())
            {
                return;
            }
            var reqBatchWarehouser = new BatchWarehouseInPara();
            reqBatchWarehouser.businessType = SelectedItem.Id.ToInt();
            // The free-text reason is sent as remark only for entry types BusinessHelper marks as
            // "other".
            if (BusinessHelper.OrtherType(SelectedItem.Id))
            {
                reqBatchWarehouser.remark = this.ortherReson;
            }
            reqBatchWarehouser.supplierId = Supplier.Id.ToLong();
            reqBatchWarehouser.inboundList = new List<InboundVo>();
            // One inbound line; the price is sent as invariant text from the number, not from the
            // displayed text.
            var subItem = new InboundVo()
            {
                inboundQuantity = StoreInNum,
                producedDate = ProduceDate,
                productId = StockInfo.ProductId,
                productSpecId = StockInfo.SpecId,
                purchasePrice = _purPriceValue.Value.ToString(CultureInfo.InvariantCulture),
            };
            reqBatchWarehouser.inboundList.Add(subItem);

            LoadingWindowHelper.ShowLoading();
            BatchWarehouseInResponse res;
            try
            {
                res = await _productStockList.BatchWarehouseIn(reqBatchWarehouser);
            }
            catch (Exception)
            {
                // An exception is handled like a failed response; the failure toast then has no
                // message after the colon.
                res = null;
            }
            finally
            {
                // The loading window is closed before the result is checked, also when the call
                // throws.
                LoadingWindowHelper.CloseLoading();
            }
            if (res != null && res.Success)
            {
                Toast.Success("商品入库成功");
                // Local stock is raised by the submitted quantity, so the list reflects the entry
                // without reloading.
                _productStockList.AddInventory(StockInfo.SpecId, StockInfo.ProductId, StoreInNum.ToDecimal(0m, NumberStyles.Currency));
                _eventAggregator.GetEvent<MiveDor.Cashier.Common.Event.InventoryListRefresh>().Publish();

                // Resets the form for the next entry.
                InitData();
            }
            else
            {
                Toast.Show("入库失败：" + res?.Message);
            }
        }
    }
}
