/*
 * Backs a masked dialog where the cashier types a product's quantity or weight and hands the
 * result back through a callback. Prism calls OnNavigatedTo with parameters that supply the
 * callback, unit, mode and starting quantity. WeightWay then sets the input type, decimals, limits
 * and labels, and the field is pre-filled from the shared payment view model's scale reading when
 * it is stable. Each change to QuantityString recomputes the converted real weight. Confirm parses
 * the text into Quantity and passes it to the callback before closing the mask; close passes zero.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.UI.Controls;
using System;
using System.Windows;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// Implements INavigationAware so that Prism delivers the dialog's inputs through
    /// OnNavigatedTo; because IsNavigationTarget returns true, one instance is reused and each
    /// navigation overwrites its state.
    /// </summary>
    public class ProductQuantityEditViewModel : MiveDorViewModelBase, INavigationAware
    {
        /// <summary>
        /// Resolved from GlobalContainer in the constructor; only its weightStatus and NetWeight
        /// are read, to pre-fill or refresh the weight.
        /// </summary>
        private PayMentViewModel payMentViewModel;

        /// <summary>
        /// Used to close the "MaskHost" mask after either confirm or close.
        /// </summary>
        private NavManager _navManager;

        /// <summary>
        /// Recomputed on each SetRealWeightVisibility call; true only in weight mode when the
        /// configured weighing unit differs from UnitName.
        /// </summary>
        private bool needConvertUnit;
        private ICommand _reGetWeightCmd;
        private ICommand _loadedCmd;
        private ICommand _closeCommand;
        private ICommand _confirmWindowCommand;
        private bool _canDecimal;

        private decimal _quantity;
        private string _quantityString;
        private bool _isAdd;
        private Visibility _weightWayVisibility;
        private string _unitName;
        private string _showUnitName;
        private int _allowDecimal;
        private decimal _quantityMax;
        private string _quantityWindowTitle = "商品数量";
        private string _placeholder = "请输入重量";
        private WeightWay _weightWay;
        private DataType _dataType;
        private bool _pointEnabled;
        private long _decimals;
        private string _realWeight;
        private Visibility _realWeightVisibility;

        public ProductQuantityEditViewModel(NavManager navManager) : base()
        {
            this._navManager = navManager;
            ReGetWeightCmd = new DelegateCommand(ReGetWeightMethod);
            LoadedCmd = new DelegateCommand(LoadedMethod);
            CloseCommand = new DelegateCommand(CloseMethod);
            ConfirmWindowCommand = new DelegateCommand(ConfirmWindowMethod);
            // Taken from the container rather than injected, so this dialog reads whatever
            // instance the container returns for the payment screen.
            payMentViewModel = GlobalContainer.Resolve<PayMentViewModel>();
        }
        /// <summary>
        /// 重取重量
        /// </summary>
        public ICommand ReGetWeightCmd
        {
            get { return _reGetWeightCmd; }
            set
            {
                if (Equals(_reGetWeightCmd, value)) return;
                _reGetWeightCmd = value;
                OnPropertyChanged(nameof(ReGetWeightCmd));
            }
        }

        public ICommand LoadedCmd
        {
            get { return _loadedCmd; }
            set
            {
                if (Equals(_loadedCmd, value)) return;
                _loadedCmd = value;
                OnPropertyChanged(nameof(LoadedCmd));
            }
        }

        /// <summary>
        /// 关闭窗口命令
        /// </summary>
        public ICommand CloseCommand
        {
            get { return _closeCommand; }
            set
            {
                if (Equals(_closeCommand, value)) return;
                _closeCommand = value;
                this.OnPropertyChanged(nameof(CloseCommand));
            }
        }
        /// <summary>
        ///确认窗口命令
        /// </summary>
        public ICommand ConfirmWindowCommand
        {
            get { return _confirmWindowCommand; }
            set
            {
                if (Equals(_confirmWindowCommand, value)) return;
                _confirmWindowCommand = value;
                this.OnPropertyChanged(nameof(ConfirmWindowCommand));
            }
        }

        /// <summary>
        /// 是否可以输入小数点
        /// </summary>
        public bool CanDecimal
        {
            get { return _canDecimal; }
            set
            {
                if (_canDecimal == value) return;
                _canDecimal = value;
                this.OnPropertyChanged(nameof(CanDecimal));
            }
        }

        /// <summary>
        /// 当前数量
        /// </summary>
        public decimal Quantity
        {
            get { return _quantity; }
            set
            {
                if (decimal.Equals(_quantity, value)) return;
                _quantity = value;
                this.OnPropertyChanged(nameof(Quantity));
                // Also rewrites the text field from the decimal, which in turn triggers
                // SetRealWeightVisibility; an unchanged value returns early and leaves the text
                // alone.
                QuantityString = value.ToString();
            }
        }

        /// <summary>
        /// 窗口标题
        /// </summary>
        public string QuantityWindowTitle
        {
            get { return _quantityWindowTitle; }
            set
            {
                if (string.Equals(_quantityWindowTitle, value, StringComparison.Ordinal)) return;
                _quantityWindowTitle = value;
                this.OnPropertyChanged(nameof(QuantityWindowTitle));
            }
        }

        /// <summary>
        /// 输入框提示文字
        /// </summary>
        public string Placeholder
        {
            get { return _placeholder; }
            set
            {
                if (string.Equals(_placeholder, value, StringComparison.Ordinal)) return;
                _placeholder = value;
                this.OnPropertyChanged(nameof(Placeholder));
            }
        }

        /// <summary>
        /// 输入的数量
        /// </summary>
        public string QuantityString
        {
            get { return _quantityString; }
            set
            {
                if (string.Equals(_quantityString, value, StringComparison.Ordinal)) return;
                _quantityString = value;
                this.OnPropertyChanged(nameof(QuantityString));
                // Runs on every text change, so the converted real weight follows the typed value
                // as the user enters it.
                SetRealWeightVisibility();
            }
        }

        /// <summary>
        /// Set from the "isAdd" navigation parameter; it only decides whether OnConfirming runs the
        /// zero check.
        /// </summary>
        public bool isAdd
        {
            get { return _isAdd; }
            set
            {
                if (_isAdd == value) return;
                _isAdd = value;
                this.OnPropertyChanged(nameof(isAdd));
            }
        }

        /// <summary>
        /// 称重方式切换显示
        /// </summary>
        public Visibility WeightWayVisibility
        {
            get { return _weightWayVisibility; }
            set
            {
                if (_weightWayVisibility == value) return;
                _weightWayVisibility = value;
                OnPropertyChanged(nameof(WeightWayVisibility));
            }
        }

        /// <summary>
        /// 商品单位
        /// </summary>
        public string UnitName
        {
            get { return _unitName; }
            set
            {
                if (string.Equals(_unitName, value, StringComparison.Ordinal)) return;
                _unitName = value;
                OnPropertyChanged(nameof(UnitName));
            }
        }

        /// <summary>
        /// 重量单位/计量单位展示
        /// </summary>
        public string ShowUnitName
        {
            get { return _showUnitName; }
            set
            {
                if (string.Equals(_showUnitName, value, StringComparison.Ordinal)) return;
                _showUnitName = value;
                this.OnPropertyChanged(nameof(ShowUnitName));
            }
        }

        /// <summary>
        /// 是否为小数
        /// </summary>
        public int allowDecimal
        {
            get { return _allowDecimal; }
            set
            {
                if (_allowDecimal == value) return;
                _allowDecimal = value;
                this.OnPropertyChanged(nameof(allowDecimal));
            }
        }

        /// <summary>
        /// 数量最大值
        /// </summary>
        public decimal QuantityMax
        {
            get { return _quantityMax; }
            set
            {
                if (decimal.Equals(_quantityMax, value)) return;
                _quantityMax = value;
                this.OnPropertyChanged(nameof(QuantityMax));
            }
        }

        /// <summary>
        /// 重量方式
        /// </summary>
        public WeightWay WeightWay
        {
            get { return _weightWay; }
            set
            {
                if (_weightWay == value) return;
                _weightWay = value;
                this.OnPropertyChanged(nameof(WeightWay));
                // SetWeightWay runs here only when the mode actually changes, which is why
                // OnNavigatedTo also calls it explicitly on a reused instance.
                SetWeightWay();
            }
        }

        public DataType DataType
        {
            get { return _dataType; }
            set
            {
                if (_dataType == value) return;
                _dataType = value;
                this.OnPropertyChanged(nameof(DataType));
            }
        }

        public bool PointEnabled
        {
            get { return _pointEnabled; }
            set
            {
                if (_pointEnabled == value) return;
                _pointEnabled = value;
                this.OnPropertyChanged(nameof(PointEnabled));
            }
        }

        public long Decimals
        {
            get { return _decimals; }
            set
            {
                if (_decimals == value) return;
                _decimals = value;
                this.OnPropertyChanged(nameof(Decimals));
            }
        }

        /// <summary>
        /// 实际重量
        /// </summary>
        public string RealWeight
        {
            get { return _realWeight; }
            set
            {
                if (string.Equals(_realWeight, value, StringComparison.Ordinal)) return;
                _realWeight = value;
                this.OnPropertyChanged(nameof(RealWeight));
            }
        }
        /// <summary>
        /// 实际重量显示
        /// </summary>
        public Visibility RealWeightVisibility
        {
            get { return _realWeightVisibility; }
            set
            {
                if (_realWeightVisibility == value) return;
                _realWeightVisibility = value;
                this.OnPropertyChanged(nameof(RealWeightVisibility));
            }
        }

        /// <summary>
        /// 关闭窗口回调事件
        /// </summary>
        private Action<decimal> _close;
        /// <summary>
        /// Supplied by the caller through the "Action" parameter; it receives the confirmed
        /// quantity or zero, and the null-conditional invoke skips it when no callback was passed.
        /// </summary>
        private Action<decimal> Close
        {
            get { return _close; }
            set
            {
                if (Equals(_close, value)) return;
                _close = value;
                this.OnPropertyChanged(nameof(Close));
            }
        }

        protected override void OnConfirming()
        {
            // Parses the typed text back into Quantity before the callback reads it; if the parsed
            // value differs, the Quantity setter rewrites the text from the decimal.
            Quantity = QuantityString.ToDecimal();
            // A zero result in add mode is passed to PriceHelper.CheckWeightQuantity, labelled
            // "重量" by default or "计数" in quantity mode.
            if (isAdd && Quantity == decimal.Zero)
            {
                string titleName = "重量";
                if (_weightWay == WeightWay.Quantity)
                {
                    titleName = "计数";
                }
                PriceHelper.CheckWeightQuantity(QuantityString, titleName);
            }
        }

        /// <summary>
        /// Recomputes the real-weight display when the view loads, using whatever unit and mode
        /// navigation has already set.
        /// </summary>
        private void LoadedMethod()
        {
            SetRealWeightVisibility();
        }

        /// <summary>
        /// Cancelling reports zero to the callback, then removes the mask.
        /// </summary>
        private void CloseMethod()
        {
            Close?.Invoke(Decimal.Zero);
            _navManager.CloseMask("MaskHost");
        }
        /// <summary>
        /// OnConfirming must run first so that Quantity holds the parsed text before the callback
        /// receives it.
        /// </summary>
        private void ConfirmWindowMethod()
        {
            OnConfirming();
            Close?.Invoke(Quantity);
            _navManager.CloseMask("MaskHost");
        }
        /// <summary>
        /// Takes a reading only when the scale is stable and the net weight is positive; "0.###"
        /// keeps at most three decimals and drops trailing zeros, so 0.500 becomes "0.5".
        /// </summary>
        private void ReGetWeightMethod()
        {
            if (payMentViewModel.weightStatus == WeightStatus.Stable
            && payMentViewModel.NetWeight > 0)
            {
                QuantityString = payMentViewModel.NetWeight.ToString("0.###");
            }
            else
            {
                this.ShowToast("重量未稳定，请等稳定后再操作");
                
            }
        }
        /// <summary>
        /// Weight mode uses decimal input with three places and the weight limits from ShareData.
        /// Every other mode, not only Quantity, uses integer input with zero places and
        /// QuantityDecimalMax. In those modes ShowUnitName copies UnitName, so UnitName must be set
        /// before the mode.
        /// </summary>
        private void SetWeightWay()
        {
            if (_weightWay == WeightWay.Weight)
            {
                DataType = DataType.DEC;
                Decimals = 3;
                PointEnabled = true;
                QuantityWindowTitle = "商品重量";
                Placeholder = "请输入重量";

                // Whether a decimal point is allowed in weight mode comes from ShareData, while
                // non-weight modes always allow it.
                CanDecimal = ShareData.WeightCanDecimal;
                QuantityMax = ShareData.WeightMax;
                ShowUnitName = GlobalObject.SaleConfig.WeighUnitType;
                WeightWayVisibility = Visibility.Visible;
            }
            else
            {
                DataType = DataType.LONG;
                Decimals = 0;
                PointEnabled = false;
                QuantityWindowTitle = "商品数量";
                Placeholder = "请输入，允许有小数点";
                CanDecimal = true;
                QuantityMax = ShareData.QuantityDecimalMax;
                ShowUnitName = UnitName;
                WeightWayVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 是否显示实际重量
        /// </summary>
        private void SetRealWeightVisibility()
        {
            // Compares the configured weighing unit with the product's unit by ordinal string
            // inequality, so any difference in spelling or case also counts as needing conversion.
            needConvertUnit =
                WeightWay == WeightWay.Weight &&
                GlobalObject.SaleConfig.WeighUnitType != UnitName;
            // An empty or null field hides the real weight, as does any non-weight mode or
            // matching units.
            if (needConvertUnit && !string.IsNullOrEmpty(QuantityString))
            {
                RealWeightVisibility = Visibility.Visible;
                decimal q = QuantityString.ToDecimal();
                // Scales the typed value by the ratio that WeightUnitConvert returns for the
                // configured unit and the product unit; with a ratio of 2, typing "1.5" shows "3".
                q *= WeightUnitConvert.GetRatio(GlobalObject.SaleConfig.WeighUnitType, UnitName);
                RealWeight = q.ToString("0.###");
            }
            else
            {
                RealWeightVisibility = Visibility.Collapsed;
            }
        }

        #region 窗口刷新

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // UnitName is read before WeightWay because SetWeightWay copies it into ShowUnitName
            // in non-weight modes.
            Close = navigationContext.Parameters.GetValue<Action<decimal>>("Action");//回调

            UnitName = navigationContext.Parameters.GetValue<string>("UnitName");

            isAdd = navigationContext.Parameters.GetValue<bool>("isAdd");

            allowDecimal = navigationContext.Parameters.GetValue<int>("allowDecimal");

            // These three values are overwritten by SetWeightWay a few lines below, which sets
            // them again from the mode.
            DataType = navigationContext.Parameters.GetValue<DataType>("DataType");
            Decimals = navigationContext.Parameters.GetValue<long>("Decimals");
            PointEnabled = navigationContext.Parameters.GetValue<bool>("PointEnabled");

            WeightWay = navigationContext.Parameters.GetValue<WeightWay>("WeightWay");
            // Called explicitly because the WeightWay setter skips SetWeightWay when a reused
            // instance receives the same mode as before.
            SetWeightWay();

            // Quantity keeps the passed value, but the text set here is replaced just below by the
            // scale reading or by null. Confirm later reparses that text into Quantity.
            Quantity = navigationContext.Parameters.GetValue<decimal>("Quantity");
            QuantityString = Quantity.ToString();

            // Pre-fills only in non-Quantity modes when the scale is stable with a positive net
            // weight, using the same rule as ReGetWeightMethod.
            if (payMentViewModel.weightStatus == WeightStatus.Stable
            && payMentViewModel.NetWeight > 0
            && WeightWay != WeightWay.Quantity)
            {
                QuantityString = payMentViewModel.NetWeight.ToString("0.###");
            }
            else
            {
                // Clears the field so the user types from scratch; the real weight is then hidden
                // because the text is empty.
                QuantityString = null;
            }

            // Needed because the QuantityString setter returns early when the value is unchanged
            // (null to null, for instance), yet UnitName or WeightWay may have changed.
            SetRealWeightVisibility();
        }

        /// <summary>
        /// Lets Prism reuse this instance for every navigation to the view instead of creating a
        /// new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Nothing is cleared on leaving; the previous callback and values stay until the next
        /// OnNavigatedTo overwrites them.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        #endregion
    }
}
