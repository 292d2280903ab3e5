/*
 * Backs a dialog where one product's stock count and purchase price are adjusted after an
 * inventory check, then submitted as a single-item batch check. OnNavigatedTo fills the product
 * fields from a JSON parameter and loads the check-type list. Edits to the quantity text or price
 * then recompute the difference fields through ComputeTotalMoney. Choosing a type whose id passes
 * OrtherType opens a separate selection view whose callback writes the reason and selection back.
 * Ok validates the input, sends the request, updates the cached stock, publishes a refresh event
 * and closes. Close resets state, because the same instance is reused on later navigations.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Product.Core.Interfaces;
using Product.Core.Interfaces.Stock;
using Product.Detail;
using Product.Infrastructure.Extensions;
using Product.Main.Views;
using Product.Model;
using Product.Model.Request;
using Product.Model.Response;
using Product.Model.Stock;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Application = System.Windows.Application;

namespace Product.Main.ViewModel
{
    /// <summary>
    /// Prism view model with navigation hooks; IsNavigationTarget returning true makes Prism reuse
    /// this instance, so state must be reset between uses.
    /// </summary>
    public class MakeAnInventoryViewModel : ProductBaseViewModel, INavigationAware
    {
        private readonly IContainerProvider _containerProvider;
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly INavRegionManager _navRegionManager;
        /// <summary>
        /// Used only to fetch the check-type dictionary in Init.
        /// </summary>
        private readonly IProductStockService _productStockService;
        /// <summary>
        /// Used to submit the batch check and to update the cached inventory after a successful
        /// submit.
        /// </summary>
        private readonly IProductStockList _productStockList;

        /// <summary>
        /// Set by the Loaded command; SetTextFocus does nothing until it is non-null.
        /// </summary>
        private MakeAnInventoryView _currentView;

        #region
        private long productId;
        public long ProductId
        {
            get { return productId; }
            set 
            {
                if (productId == value)
                    return;

                SetProperty(ref productId, value);
            }
        }

        private long specId;
        public long SpecId
        {
            get { return specId; }
            set
            {
                if (specId == value)
                    return;

                SetProperty(ref specId, value);
            }
        }

        private string pName;
        public string PName
        {
            get { return pName; }
            set
            {
                if (String.Equals(pName, value))
                    return;

                SetProperty(ref pName, value);
            }
        }

        private string barCode;
        public string BarCode
        {
            get { return barCode; }
            set
            {
                if (String.Equals(barCode, value))
                    return;

                SetProperty(ref barCode, value);
            }
        }

        private string goodsBitmapImage;
        public string GoodsBitmapImage
        {
            get { return goodsBitmapImage; }
            set
            {
                if (String.Equals(goodsBitmapImage, value))
                    return;

                SetProperty(ref goodsBitmapImage, value);
            }
        }

        private decimal unitId;
        public decimal UnitId
        {
            get { return unitId; }
            set
            {
                if (Decimal.Equals(unitId, value))
                    return;

                SetProperty(ref unitId, value);
            }
        }

        private string puName;
        public string PuName
        {
            get { return puName; }
            set
            {
                if (String.Equals(puName, value))
                    return;

                SetProperty(ref puName, value);
            }
        }

        private decimal avgPurchasePrice;
        public decimal AvgPurchasePrice
        {
            get { return avgPurchasePrice; }
            set
            {
                if (Decimal.Equals(avgPurchasePrice, value))
                    return;

                SetProperty(ref avgPurchasePrice, value);
            }
        }

        private decimal lastPurchasePrice;
        public decimal LastPurchasePrice
        {
            get { return lastPurchasePrice; }
            set
            {
                if (Decimal.Equals(lastPurchasePrice, value))
                    return;

                SetProperty(ref lastPurchasePrice, value);
            }
        }

        private decimal invQuantity;
        public decimal InvQuantity
        {
            get { return invQuantity; }
            set
            {
                if (Decimal.Equals(invQuantity, value))
                    return;

                SetProperty(ref invQuantity, value);
            }
        }

        /// <summary>
        /// Kept as text so the bound box can hold partial or empty input; it is parsed in
        /// ComputeTotalMoney, and in Ok only for the cache update.
        /// </summary>
        private string afterInvQuantity;
        public string AfterInvQuantity
        {
            get { return afterInvQuantity; }
            set
            {
                if (String.Equals(afterInvQuantity, value))
                    return;

                SetProperty(ref afterInvQuantity, value);
                // Every edit to the after-check quantity refreshes the difference count and
                // difference money.
                ComputeTotalMoney();
            }
        }

        /// <summary>
        /// Null means no price has been entered; Ok refuses to submit while it is null.
        /// </summary>
        private decimal? _afterAvgPurchasePrice;
        public decimal? AfterAvgPurchasePrice
        {
            get { return _afterAvgPurchasePrice; }
            set 
            { 
                if (Nullable.Equals(_afterAvgPurchasePrice, value))
                    return;
                
                // SetProperty returns false when the value is unchanged, so the totals are
                // recomputed only on a real change.
                if (SetProperty(ref _afterAvgPurchasePrice, value))
                {
                    ComputeTotalMoney();
                }
            }
        }

        private bool _isAfterAvgPurchasePriceFocused;
        private string _afterAvgPurchasePriceDisplay;
        /// <summary>
        /// Text form of the price that the user edits; it pushes parsed values into the backing
        /// field directly, bypassing the AfterAvgPurchasePrice setter, then recomputes the totals
        /// once at the end.
        /// </summary>
        public string AfterAvgPurchasePriceDisplay
        {
            get => _afterAvgPurchasePriceDisplay;
            set
            {
                if (_afterAvgPurchasePriceDisplay == value) return;

                // 1) 先设置用户可见文本（无论聚焦与否，都以用户输入为准）
                _afterAvgPurchasePriceDisplay = value;
                OnPropertyChanged(nameof(AfterAvgPurchasePriceDisplay));

                // 2) 兼容多种输入写法（.5/5./货币/千分位）
                //   —— 输入小数位超出 4 位时，按 4 位截断显示
                if (!string.IsNullOrWhiteSpace(value))
                {
                    int dotIndex = value.IndexOf('.');
                    // Counts the characters after the first dot; for "12.345678" dotIndex is 2 and
                    // 9 - 2 - 1 = 6 > 4, so the text is cut to Substring(0, 7) = "12.3456".
                    if (dotIndex != -1 && (value.Length - dotIndex - 1) > 4)
                    {
                        _afterAvgPurchasePriceDisplay = value.Substring(0, dotIndex + 5);
                        OnPropertyChanged(nameof(AfterAvgPurchasePriceDisplay));
                        // Returns right after notifying the truncated text, so the rest of the
                        // setter does not run on this call.
                        return;
                    }
                }
                // NumberStyles.Any with the invariant culture accepts forms such as ".5", "5." or
                // a thousands separator, with "." as the decimal point.
                if (decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var parsed))
                {
                    // 仅在真正变化时更新数值并通知
                    if (_afterAvgPurchasePrice != parsed)
                    {
                        _afterAvgPurchasePrice = parsed;
                        RaisePropertyChanged(nameof(AfterAvgPurchasePrice));
                    }
                }
                else if (string.IsNullOrWhiteSpace(value) && _afterAvgPurchasePrice != null)
                {
                    // Whitespace or empty text clears the price, which later blocks submission in
                    // Ok.
                    _afterAvgPurchasePrice = null;
                    RaisePropertyChanged(nameof(AfterAvgPurchasePrice));
                }

                // Runs even when the text did not parse, so the totals reflect whatever price
                // value is currently stored.
                ComputeTotalMoney();
            }
        }

        /// <summary>
        /// Switches the price text between an editable raw form (focused) and a formatted form
        /// (unfocused), and raises a change notification for the display text.
        /// </summary>
        public void UpdateAfterAvgPurchasePriceDisplay(bool isFocused)
        {
            _isAfterAvgPurchasePriceFocused = isFocused;

            if (isFocused)
            {
                // 聚焦：若用户已在编辑（Display 为用户手输值）则不覆盖；
                // 若 Display 为空，则用数值覆盖 Display 为可编辑字符串
                if (string.IsNullOrEmpty(_afterAvgPurchasePriceDisplay) && _afterAvgPurchasePrice != null)
                {
                    // Only fills empty text, so text the user is still typing is not overwritten
                    // when focus returns.
                    _afterAvgPurchasePriceDisplay = _afterAvgPurchasePrice.Value.ToString(CultureInfo.InvariantCulture);
                }
            }
            else
            {
                if (_afterAvgPurchasePrice == null)
                {
                    _afterAvgPurchasePriceDisplay = string.Empty;
                }
                else
                {
                    const int value = 4; // 最大小数位数

                    // Rounds to four decimals first; 5.10925 becomes 5.1093 under AwayFromZero,
                    // and the checks below then choose two, three or four decimals from that
                    // rounded value.
                    decimal number = Math.Round(_afterAvgPurchasePrice.Value, value, MidpointRounding.AwayFromZero);

                    // 货币：需要 0.01
                    if ((number % 1) == 0m)
                        _afterAvgPurchasePriceDisplay = number.ToString("F2", CultureInfo.CurrentCulture);         // 5 → "5.00"
                    // 需要/已适配两位（含 .5 → 0.50；5.10 → 5.10）
                    else if (((number * 100) % 1) == 0m)
                        _afterAvgPurchasePriceDisplay = number.ToString("F2", CultureInfo.CurrentCulture);         // 5.1 → "5.10"
                    // 需要三位
                    else if (((number * 1000) % 1) == 0m)
                        _afterAvgPurchasePriceDisplay = number.ToString("F3", CultureInfo.CurrentCulture);         // 5.109 → "5.109"
                    // 其它 4 位
                    else
                        _afterAvgPurchasePriceDisplay = number.ToString("F4", CultureInfo.CurrentCulture);         // 5.1092 → "5.1092"；若是 5.10921 → "5.1092"
                }
            }
            // Raised in both branches, including the focused case where the text may not have
            // changed.
            RaisePropertyChanged(nameof(AfterAvgPurchasePriceDisplay));
        }
        #endregion
        
        #region

        /// <summary>
        /// Filled by Init; cleared first there so repeated navigations to the reused instance do
        /// not duplicate items.
        /// </summary>
        private ObservableCollection<ComboxItemModel> inTypeList = new ObservableCollection<ComboxItemModel>();
        public ObservableCollection<ComboxItemModel> InTypeList
        {
            get => inTypeList;
            set
            {
                if (Equals(inTypeList, value))
                    return;

                SetProperty(ref inTypeList, value);
            }
        }

        private ComboxItemModel selectedInvTypeItem;
        public ComboxItemModel SelectedInvTypeItem
        {
            get => selectedInvTypeItem;
            set
            {
                if (Equals(selectedInvTypeItem, value))
                    return;

                // Each real change, including one made from code, runs InTypeSelectChanged, which
                // may open the type selection view.
                SetProperty(ref selectedInvTypeItem, value);
                //盘点类型下拉切换事件
                InTypeSelectChanged();
            }
        }

        /// <summary>
        /// Public field and property over the same value; SelectTypeCallBack and Clear write the
        /// field directly, so no change notification is raised for those writes.
        /// </summary>
        public string ortherReson;
        public string OrtherReson
        {
            get { return ortherReson; }
            set
            {
                if (String.Equals(ortherReson, value))
                    return;

                SetProperty(ref ortherReson, value);
            }
        }

        private string _checkChangeNum;
        /// <summary>
        /// Difference between the after-check and current quantity as text; "-" means the quantity
        /// could not be parsed.
        /// </summary>
        public string CheckChangeNum
        {
            get { return _checkChangeNum; }
            set
            {
                if (String.Equals(_checkChangeNum, value))
                    return;

                SetProperty(ref _checkChangeNum, value);
            }
        }

        /// <summary>
        /// Money difference as text in N4 format; "-" when either the quantity or the price is
        /// missing.
        /// </summary>
        private string _checkChangeMoney;
        /// <summary>
        /// 小计
        /// </summary>
        public string CheckChangeMoney
        {
            get { return _checkChangeMoney; }
            set
            {
                if (String.Equals(_checkChangeMoney, value))
                    return;

                SetProperty(ref _checkChangeMoney, value);
            }
        }

        private bool _isWeigh;
        public bool IsWeigh
        {
            get => _isWeigh;
            set
            {
                if (_isWeigh == value)
                    return;

                SetProperty(ref _isWeigh, value);
            }
        }

        #endregion
        #region  
        /// <summary>
        /// Expression-bodied, so each read of these properties creates a new command instance.
        /// </summary>
        public DelegateCommand<MakeAnInventoryView> LoadedCommand => new DelegateCommand<MakeAnInventoryView>(Loaded);
        public DelegateCommand OkCommand => new DelegateCommand(Ok);
        public DelegateCommand CloseCommand => new DelegateCommand(Close);

        #endregion


        public MakeAnInventoryViewModel(IContainerProvider containerProvider
            , IRegionManager regionManager
            , IEventAggregator eventAggregator
            , INavRegionManager navRegionManager
            , IProductStockService productStockService
            , IProductStockList productStockList)
        {
            _containerProvider = containerProvider;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _navRegionManager = navRegionManager;
            _productStockService = productStockService;
            _productStockList = productStockList;
        }

        /// <summary>
        /// 视图Loaded事件
        /// </summary>
        private void Loaded(MakeAnInventoryView currentView)
        {
            // Storing the view lets SetTextFocus reach the quantity text box; focus is set both
            // here and in OnNavigatedTo, so it works whichever happens first.
            _currentView = currentView;
            SetTextFocus();
        }

        /// <summary>
        /// 盘点类型列表
        /// </summary>
        private async void Init()
        {
            // The method is async void, so callers do not wait for the list to be filled.
            InTypeList.Clear();
            // Requests the operation dictionary for business type 7.
            InvOperateDictReq invOperateDictReq = new InvOperateDictReq() { BusinessType = 7 };
            var operateDictResult = await _productStockService.GetOperateDict(invOperateDictReq);
            // Empty or failed results leave the list empty with no selection; otherwise the first
            // item becomes the default selection, which goes through InTypeSelectChanged like a
            // user choice.
            if (operateDictResult != null && operateDictResult.DataList != null && operateDictResult.DataList.Any())
            {
                foreach (var typeModel in operateDictResult.DataList)
                {
                    // The id prefers OperateType and falls back to the BusinessType number as
                    // text; both forms are then checked by OrtherType.
                    InTypeList.Add(new ComboxItemModel()
                    {
                        Id = !string.IsNullOrEmpty(typeModel.OperateType) ? typeModel.OperateType : typeModel.BusinessType?.ToString(),
                        Name = typeModel.OperateName
                    });
                }
                //添加默认选项
                SelectedInvTypeItem = InTypeList.FirstOrDefault();
            }
        }

        /// <summary>
        /// 盘点类型下拉切换事件
        /// </summary>
        private void InTypeSelectChanged()
        {
            // Guards the null assignments made by Clear and by the deferred reset below.
            if (SelectedInvTypeItem == null) return;
            //其他原因
            if (OrtherType(SelectedInvTypeItem.Id))
            {
                // With no reason entered yet, the selection is cleared later at ContextIdle
                // priority, after the current selection change has finished, so the combo box does
                // not keep the type until a reason comes back through the callback.
                if (string.IsNullOrEmpty(OrtherReson))
                {
                    // 适用于同一个UI线程中
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                    {
                        Task.Delay(30).Wait();
                        SelectedInvTypeItem = null;
                    }));
                }
                // Passes the full type list, the current reason, the prompt text and the title to
                // TypeSelectedView, along with a callback for the result.
                NavigationParameters par = new NavigationParameters();
                TypeSelectedPara para = new TypeSelectedPara()
                {
                    Items = InTypeList.ToList(),
                    Reason = ortherReson,
                    Placeholder = "请输入10字以内的盘点类型",
                    Title = "选择盘点类型"
                };
                par.Add("para", para);
                par.Add("closeRegion", true);
                par.Add("callBack", new Action<ComboxItemModel, string>(SelectTypeCallBack));
                // Shows the selection view in PayResultRegion; the result returns only through
                // SelectTypeCallBack.
                _navRegionManager.NavProductRegion("PayResultRegion", "", "TypeSelectedView", "", "", par);
            }
        }

        /// <summary>
        /// 盘点类型选择事件透传回调方法
        /// </summary>
        /// <param name="comboxItem">选择的盘点类型</param>
        /// <param name="reason">其他盘点原因</param>
        private void SelectTypeCallBack(ComboxItemModel comboxItem, string reason)
        {
            if (OrtherType(comboxItem.Id))
            {
                // The reason is stored before the selection is set, so the re-entrant
                // InTypeSelectChanged sees a non-empty reason and does not schedule the reset to
                // null.
                ortherReson = reason;
                // Looks the item up by id so the selection is an element of InTypeList; an id not
                // in the list yields null.
                SelectedInvTypeItem = InTypeList.Where(x => x.Id == comboxItem.Id)?.FirstOrDefault();
            }
            else
            {
                SelectedInvTypeItem = comboxItem;
            }
        }

        #region 计算
        /// <summary>
        /// 计算盘点后差额数商品小计
        /// </summary>      
        private void ComputeTotalMoney()
        {
            // Starts from "-" so that unparsable or empty quantity text shows a placeholder
            // instead of stale numbers.
            CheckChangeNum = "-";
            CheckChangeMoney = "-";
            decimal quantity = 0;
            if (!string.IsNullOrEmpty(AfterInvQuantity) && decimal.TryParse(AfterInvQuantity, NumberStyles.Any, CultureInfo.InvariantCulture, out quantity))
            {
                // For a current stock of 10 and an entered "12", this gives "2"; "0.###" keeps at
                // most three decimals and drops trailing zeros.
                CheckChangeNum = (quantity - InvQuantity).ToString("0.###", CultureInfo.CurrentCulture);
                if (AfterAvgPurchasePrice != null)
                    CheckChangeMoney = (quantity * AfterAvgPurchasePrice.Value - InvQuantity * AvgPurchasePrice).ToString("N4", CultureInfo.CurrentCulture);
            }
        }
        #endregion

        /// <summary>
        /// 确定
        /// </summary>
        private async void Ok()
        {
            // The checks run in this order: quantity, then type, then price; the first failure
            // shows a toast and stops.
            if (string.IsNullOrEmpty(AfterInvQuantity))
            {
                Toast.Show("请输入盘点后的库存", MessageBoxImage.None);
                return;
            }
            if (SelectedInvTypeItem == null)
            {
                Toast.Show("请选择盘点原因", MessageBoxImage.None);
                return;
            }
            if (AfterAvgPurchasePrice == null)
            {
                Toast.Show("请输入盘点后的进货价", MessageBoxImage.None);
                return;
            }
            //批量盘点
            var request = new BatchWarehouseCheckPara();
            request.checkType = SelectedInvTypeItem.Id;
            // The free-text reason is sent only for types that OrtherType accepts.
            if (OrtherType(SelectedInvTypeItem.Id))
                request.invCheckMemo = ortherReson;

            request.invCheckList = new List<InvCheckVo>();
            InvCheckVo invCheckVo = new InvCheckVo();
            invCheckVo.productId = ProductId;
            invCheckVo.productSpecId = SpecId;
            // The price and quantity are sent as text, while the two differences are converted
            // back to numbers with NumberStyles.Currency from the displayed strings.
            invCheckVo.checkAmount = AfterAvgPurchasePrice.ToString();
            invCheckVo.checkQuantity = AfterInvQuantity;
            invCheckVo.lossAmount = CheckChangeMoney.ToDecimal(0, NumberStyles.Currency);
            invCheckVo.lossNumber = CheckChangeNum.ToDecimal(0, NumberStyles.Currency);
            request.invCheckList.Add(invCheckVo);

            // The loading window is closed in the finally block, so it also closes when the call
            // throws.
            LoadingWindowHelper.ShowLoading("");
            StockCheckResponse result;
            try
            {
                result = await _productStockList.BatchWarehouseCheck(request);
            }
            catch (Exception)
            {
                // An exception is treated the same as a null result and falls through to the
                // failure toast.
                result = null;
            }
            finally
            {
                LoadingWindowHelper.CloseLoading();
            }
            if (result != null && result.Success)
            {
                Toast.Success("商品盘点成功");
                // Updates the cached list entry with the new quantity, passing the price string
                // for both of the last two arguments.
                _productStockList.UpdateInventory(SpecId, ProductId, AfterInvQuantity.ToDecimal(0, NumberStyles.Currency), AfterAvgPurchasePrice.ToString(), AfterAvgPurchasePrice.ToString());
                //刷新当前商品库存数量
                var sb = new StringBuilder();
                // The refresh payload is "price,quantity", for example "2.5,12".
                sb.Append($"{AfterAvgPurchasePrice.Value},");
                sb.Append(AfterInvQuantity ?? "");
                _eventAggregator.GetEvent<ProductDetailInfoRefreshEvent>().Publish(sb.ToString());
                // Closing also clears the form, which prepares the reused instance for the next
                // product.
                Close();
            }
            else
            {
                // With no server message, which includes the exception case, a timeout message is
                // shown instead.
                if (!string.IsNullOrEmpty(result?.Message))
                    Toast.Show("盘点失败：" + result?.Message, MessageBoxImage.None);
                else
                    Toast.Show("盘点失败,操作超时", MessageBoxImage.None);
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void Close()
        {
            // Clears the state before closing, because the instance stays alive for later
            // navigations.
            Clear();
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "MakeAnInventoryView", false);
        }

        /// <summary>
        /// 是否为其他原因
        /// </summary>
        /// <param name="id">原因Id</param>
        public bool OrtherType(string id)
        {
            // True when the id is exactly "9" or contains "QTYY".
            return id == "9" || id.Contains("QTYY");
        }

        /// <summary>
        /// 设置文本框焦点
        /// </summary>
        private void SetTextFocus()
        {
            // Focuses the quantity box and selects its text, so typing replaces the prefilled
            // stock value.
            if (_currentView != null)
            {
                _currentView.txtAfterInvQuantity.Focus();
                _currentView.txtAfterInvQuantity.SelectAll();
            }
        }

        /// <summary>
        /// 清空
        /// </summary>
        private void Clear()
        {          
            // Setting the price to null raises its notification, and the unfocused display update
            // then turns the price text into an empty string.
            AfterAvgPurchasePrice = null;
            UpdateAfterAvgPurchasePriceDisplay(false);
            // Clearing the quantity sets both difference fields to "-" through ComputeTotalMoney,
            // so they are emptied only afterwards.
            AfterInvQuantity = string.Empty;
            CheckChangeMoney = string.Empty;
            CheckChangeNum = string.Empty;
            ortherReson = string.Empty;
            // Reset last; the null guard in InTypeSelectChanged stops the selection view from
            // opening here.
            SelectedInvTypeItem = null;
        }

        #region 导航触发动作 

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always reusing the existing instance is why Init clears the list and Close clears
            // the form.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Without "jsondata" the product fields keep their previous values, but the type list
            // is still reloaded.
            string jsondata = navigationContext.Parameters.GetValue<string>("jsondata");
            if (!string.IsNullOrEmpty(jsondata))
            {
                ProductDetailInfo fkDtoParm = JsonConvert.DeserializeObject<ProductDetailInfo>(jsondata);
                this.ProductId = fkDtoParm.Id;
                this.SpecId = fkDtoParm.SpecId;
                this.PName = fkDtoParm.PName;
                this.BarCode = fkDtoParm.BarCode;
                this.PuName = fkDtoParm.PuName;
                this.UnitId = fkDtoParm.PuId;
                this.GoodsBitmapImage = ResourceUtil.BuildOssmapImageUrl(fkDtoParm.CoverImageAddress);
                this.AvgPurchasePrice = fkDtoParm.AvgPurchasePrice.ToDecimal(0, NumberStyles.Currency);
                this.LastPurchasePrice = fkDtoParm.LastPurchasePrice.ToDecimal(0, NumberStyles.Currency);
                this.InvQuantity = fkDtoParm.InvQuantity.ToDecimal(0, NumberStyles.Currency);
                // Both after-check values start from the current stock and average price, so the
                // differences start at zero until the user edits them.
                this.AfterInvQuantity = fkDtoParm.InvQuantity;
                this.AfterAvgPurchasePrice = fkDtoParm.AvgPurchasePrice.ToDecimal(0, NumberStyles.Currency);
                // Only a WeightWay of 1 sets IsWeigh.
                IsWeigh = fkDtoParm.WeightWay == 1;
            }
            // Init starts and returns at its first await; the type list fills and the default type
            // is selected afterwards.
            Init();
            SetTextFocus();
            // Formats the prefilled price for display, for example 2 as "2.00".
            UpdateAfterAvgPurchasePriceDisplay(false);
        }
        #endregion
    }
}
