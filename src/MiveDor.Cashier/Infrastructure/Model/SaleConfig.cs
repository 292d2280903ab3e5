/*
 * Bindable cashier settings for practice mode, price limits, rounding, card reading, weighing,
 * keyboard, cash box, payment confirmation, offline behaviour and the N7 values. Most setters
 * return early when the value is unchanged, then store it and raise PropertyChanged by name.
 * Assigning the same values again therefore raises no events. BusinessVersion and ShowAiSetting
 * instead call Prism's SetProperty after their own check, and ShowAiSetting also writes an
 * app-wide flag. No setter validates ranges or allowed values.
 */
using System;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;

namespace MiveDor.Cashier.Infrastructure.Model
{
    /// <summary>
    /// 收银设置
    /// </summary>
    public class SaleConfig : BaseModel
    {
        /// <summary>
        /// 是否开启练习模式
        /// </summary>
        private bool isPracticeModel;

        /// <summary>
        /// 是否开启练习模式
        /// </summary>
        public bool IsPracticeModel
        {
            get { return isPracticeModel; }
            set
            {
                if (isPracticeModel == value) return;
                isPracticeModel = value;
                OnPropertyChanged(nameof(IsPracticeModel));
            }
        }
        /// <summary>
        /// 是否开启 无码收银
        /// </summary>
        private bool isNoBarCodeSale;

        /// <summary>
        /// 是否开启 无码收银
        /// </summary>
        public bool IsNoBarCodeSale
        {
            // Starts false, like IsPracticeModel, so both features are off for a new instance.
            get { return isNoBarCodeSale; }
            set
            {
                if (isNoBarCodeSale == value) return;
                isNoBarCodeSale = value;
                OnPropertyChanged(nameof(IsNoBarCodeSale));

            }
        }
        /// <summary>
        /// 单品最高限价
        /// </summary>
        private decimal maxPrice;

        /// <summary>
        /// 单品最高限价
        /// </summary>
        public decimal MaxPrice
        {
            // Starts at 0 and takes any decimal, negative included. decimal.Equals compares
            // numeric value, not scale, so writing 5.00 over a stored 5.0 returns early and the
            // stored value keeps its one-digit scale.
            get { return maxPrice; }
            set
            {
                if (decimal.Equals(maxPrice, value)) return;
                maxPrice = value;
                OnPropertyChanged(nameof(MaxPrice));
            }
        }
        /// <summary>
        /// 自动抹零
        /// </summary>
        private bool isAutoMaLing;

        /// <summary>
        /// 自动抹零
        /// </summary>
        public bool IsAutoMaLing
        {
            // Stored independently of MaLingType; nothing here requires a type to be chosen when
            // this is turned on.
            get { return isAutoMaLing; }
            set
            {
                if (isAutoMaLing == value) return;
                isAutoMaLing = value;
                OnPropertyChanged(nameof(IsAutoMaLing));
            }
        }

        /// <summary>
        /// 抹零类型
        /// </summary>
        private RoundType maLingType;

        /// <summary>
        /// 抹零类型
        /// </summary>
        public RoundType MaLingType
        {
            // Starts at RoundType's zero value until assigned.
            get { return maLingType; }
            set
            {
                if (maLingType == value) return;
                maLingType = value;
                OnPropertyChanged(nameof(MaLingType));
            }
        }

        /// <summary>
        /// Starts at NFCType's zero value and is separate from the IsNFC switch below; setting one
        /// does not touch the other.
        /// </summary>
        private NFCType nFCType;

        /// <summary>
        /// NFC刷卡形式，磁条，
        /// </summary>
        public NFCType NFCType
        {
            get { return nFCType; }
            set
            {
                // Enum values compare by underlying number, so an undefined cast value such as
                // (NFCType)99 is stored and notified like any other.
                if (nFCType == value) return;
                nFCType = value;
                OnPropertyChanged(nameof(NFCType));
            }
        }

        /// <summary>
        /// 是否开启副屏推送10秒内最近一笔交易信息推送
        /// </summary>
        private bool isViceBroadCast = true;

        /// <summary>
        /// 是否开启副屏推送10秒内最近一笔交易信息推送
        /// </summary>
        public bool IsViceBroadCast
        {
            // Starts true, so this push is on for a new instance.
            get { return isViceBroadCast; }
            set
            {
                if (isViceBroadCast == value) return;
                isViceBroadCast = value;
                OnPropertyChanged(nameof(IsViceBroadCast));
            }
        }

        private BusinessVersion _businessVersion = BusinessVersion.Retail;

        /// <summary>
        /// 业务版本
        /// </summary>
        public BusinessVersion BusinessVersion
        {
            get => _businessVersion;
            set
            {
                // Starts as BusinessVersion.Retail. SetProperty repeats this equality test with
                // the default comparer, then stores the value and raises PropertyChanged. The
                // event is named by CallerMemberName, which resolves to BusinessVersion here.
                if (_businessVersion == value) return;
                SetProperty(ref _businessVersion, value);
            }
        }

        /// <summary>
        /// Starts false. The field initializer does not run the setter, so Global.IsAiEnabled is
        /// not touched when the object is built.
        /// </summary>
        private bool _showAiSetting;
        /// <summary>
        /// AI设置
        /// </summary>
        public bool ShowAiSetting
        {
            get { return _showAiSetting; }
            set
            {
                if (_showAiSetting == value) return;
                SetProperty(ref _showAiSetting, value);
                // Runs only after a real change and after SetProperty has raised PropertyChanged,
                // so handlers of that event still read the previous global value. Writing the same
                // value twice leaves the global as it is.
                Common.Global.Global.IsAiEnabled = value;
            }
        }

        /// <summary>
        /// 是否显示键盘
        /// </summary>
        private bool showKeyBoard = true;

        /// <summary>
        /// 是否显示键盘
        /// </summary>
        public bool ShowKeyBoard
        {
            // Starts true, so the keyboard is shown for a new instance.
            get { return showKeyBoard; }
            set
            {
                if (showKeyBoard == value) return;
                showKeyBoard = value;
                OnPropertyChanged(nameof(ShowKeyBoard));
            }
        }
        /// <summary>
        /// Starts false; nothing here links it to WeightType or WeighUnitType.
        /// </summary>
        private bool _isWeighSecond;

        /// <summary>
        /// 开启二次称重
        /// </summary>
        public bool IsWeighSecond
        {
            get { return _isWeighSecond; }
            set
            {
                if (_isWeighSecond == value) return;
                _isWeighSecond = value;
                OnPropertyChanged(nameof(IsWeighSecond));
            }
        }

        /// <summary>
        /// Starts null. Ordinal Equals treats two nulls as equal, so writing null returns early,
        /// and any non-null text counts as a change.
        /// </summary>
        private string weightType;

        /// <summary>
        /// 称重系统设置
        /// </summary>
        public string WeightType
        {
            get { return weightType; }
            set
            {
                if (string.Equals(weightType, value, StringComparison.Ordinal)) return;
                weightType = value;
                OnPropertyChanged(nameof(WeightType));
            }
        }
        /// <summary>
        /// 键盘模式
        /// </summary>
        private string keyboardMode = "0";

        /// <summary>
        /// 键盘模式
        /// </summary>
        public string KeyboardMode
        {
            get { return keyboardMode; }
            set
            {
                // Any string is accepted; no list of valid modes is checked here.
                if (string.Equals(keyboardMode, value, StringComparison.Ordinal)) return;
                keyboardMode = value;
                OnPropertyChanged(nameof(KeyboardMode));
            }
        }
        /// <summary>
        /// 称重单位
        /// </summary>
        private string weighUnitType = "kg";

        /// <summary>
        /// 称重单位
        /// </summary>
        public string WeighUnitType
        {
            // Starts as "kg" and is separate from WeightUnitModel's unit name, so changing one
            // does not update the other.
            get { return weighUnitType; }
            set
            {
                if (string.Equals(weighUnitType, value, StringComparison.Ordinal)) return;
                weighUnitType = value;
                OnPropertyChanged(nameof(WeighUnitType));
            }
        }
        /// <summary>
        /// 钱箱开启
        /// </summary>
        private string cashBoxSelected = "支付完成后弹出";

        /// <summary>
        /// 钱箱开启
        /// </summary>
        public string CashBoxSelected
        {
            // Holds display text rather than a code, compared ordinally. A value counts as equal
            // to the default only if it matches exactly, case and spacing included.
            get { return cashBoxSelected; }
            set
            {
                if (string.Equals(cashBoxSelected, value, StringComparison.Ordinal)) return;
                cashBoxSelected = value;
                OnPropertyChanged(nameof(CashBoxSelected));
            }
        }
        /// <summary>
        /// 料理-操作方式 0：默认方式 1：快捷菜式
        /// </summary>
        private string operateMode = "0";

        public string OperateMode
        {
            // Any string is stored; the two codes named above are not enforced.
            get { return operateMode; }
            set
            {
                if (string.Equals(operateMode, value, StringComparison.Ordinal)) return;
                operateMode = value;
                OnPropertyChanged(nameof(OperateMode));
            }
        }
        private bool _isNFC;

        /// <summary>
        /// NFC
        /// </summary>
        public bool IsNFC
        {
            get { return _isNFC; }
            set
            {
                if (_isNFC == value) return;
                _isNFC = value;
                OnPropertyChanged(nameof(IsNFC));
            }
        }

        /// <summary>
        /// 扫码付款
        /// </summary>
        private bool autoScanPay = true;

        /// <summary>
        /// 扫码付款
        /// </summary>
        public bool AutoScanPay
        {
            // Starts true, as does CashSecondConfirm below, so both behaviours are on for a new
            // instance.
            get { return autoScanPay; }
            set
            {
                if (autoScanPay == value) return;
                autoScanPay = value;
                OnPropertyChanged(nameof(AutoScanPay));
            }
        }
        /// <summary>
        /// 现金支付需二次确认
        /// </summary>
        private bool cashSecondConfirm = true;

        /// <summary>
        /// 现金支付需二次确认
        /// </summary>
        public bool CashSecondConfirm
        {
            get { return cashSecondConfirm; }
            set
            {
                if (cashSecondConfirm == value) return;
                cashSecondConfirm = value;
                OnPropertyChanged(nameof(CashSecondConfirm));
            }
        }
        /// <summary>
        /// 支付成功确认显示时长
        /// </summary>
        private double paySuccessSecond = 3d;

        /// <summary>
        /// 支付成功确认显示时长
        /// </summary>
        public double PaySuccessSecond
        {
            // Seconds held as a double starting at 3, with no range check; writing 3.0 returns
            // early. NaN never equals itself, so every assignment of double.NaN stores and
            // notifies.
            get { return paySuccessSecond; }
            set
            {
                if (paySuccessSecond == value) return;
                paySuccessSecond = value;
                OnPropertyChanged(nameof(PaySuccessSecond));
            }
        }
        /// <summary>
        /// 小票音量
        /// </summary>
        private int volume = 100;

        /// <summary>
        /// 小票音量
        /// </summary>
        public int Volume
        {
            // Starts at 100 with no clamp, unlike ProductShowInfo.lineCount, so 150 or -5 is
            // stored and announced as given.
            get { return volume; }
            set
            {
                if (volume == value) return;
                volume = value;
                OnPropertyChanged(nameof(Volume));
            }
        }

        /// <summary>
        /// n7自动获取的uid
        /// </summary>
        private string n7UserId;

        /// <summary>
        /// n7自动获取的uid
        /// </summary>
        public string N7UserId
        {
            // Starts null and changes on any ordinally different text; the same applies to
            // N7DHCode and N7TerminalId below.
            get { return n7UserId; }
            set
            {
                if (string.Equals(n7UserId, value, StringComparison.Ordinal)) return;
                n7UserId = value;
                OnPropertyChanged(nameof(N7UserId));
            }
        }

        /// <summary>
        /// n7是否开启抖音吊火
        /// </summary>
        private bool isOpenN7DH;

        /// <summary>
        /// n7是否开启抖音吊火
        /// </summary>
        public bool IsOpenN7DH
        {
            // Starts false and is not tied to N7DHCode; the code can be set while this is off.
            get { return isOpenN7DH; }
            set
            {
                if (isOpenN7DH == value) return;
                isOpenN7DH = value;
                OnPropertyChanged(nameof(IsOpenN7DH));
            }
        }

        /// <summary>
        /// n7抖音吊火二维码
        /// </summary>
        private string n7DHCode;

        /// <summary>
        /// n7抖音吊火二维码
        /// </summary>
        public string N7DHCode
        {
            get { return n7DHCode; }
            set
            {
                if (string.Equals(n7DHCode, value, StringComparison.Ordinal)) return;
                n7DHCode = value;
                OnPropertyChanged(nameof(N7DHCode));
            }
        }

        /// <summary>
        /// n7自动获取的TerminalId，开启后台推送需要这个参数
        /// </summary>
        private string n7TerminalId;

        public string N7TerminalId
        {
            get { return n7TerminalId; }
            set
            {
                // Ordinal comparison: the same id in different letter case counts as a change.
                if (string.Equals(n7TerminalId, value, StringComparison.Ordinal)) return;
                n7TerminalId = value;
                OnPropertyChanged(nameof(N7TerminalId));
            }
        }


        /// <summary>
        /// 首页展示交易数据
        /// </summary>
        private bool isHomePageShowTransData = true;

        /// <summary>
        /// 首页展示交易数据
        /// </summary>
        public bool IsHomePageShowTransData
        {
            // Starts true, so trade data shows on the home page for a new instance.
            get { return isHomePageShowTransData; }
            set
            {
                if (isHomePageShowTransData == value) return;
                isHomePageShowTransData = value;
                OnPropertyChanged(nameof(IsHomePageShowTransData));
            }
        }
        /// <summary>
        /// 启动离线模式
        /// </summary>
        private bool isOfflineMode;

        /// <summary>
        /// 启动离线模式
        /// </summary>
        public bool IsOfflineMode
        {
            // Starts false and is not driven by AutoSwitchOffline; each flag is stored on its own.
            get { return isOfflineMode; }
            set
            {
                if (isOfflineMode == value) return;
                isOfflineMode = value;
                OnPropertyChanged(nameof(IsOfflineMode));
            }
        }

        /// <summary>
        /// 自动切换离线模式
        /// </summary>
        private bool autoSwitchOffline = true;

        /// <summary>
        /// 自动切换离线模式
        /// </summary>
        public bool AutoSwitchOffline
        {
            // Starts true, so automatic switching is on for a new instance.
            get { return autoSwitchOffline; }
            set
            {
                if (autoSwitchOffline == value) return;
                autoSwitchOffline = value;
                OnPropertyChanged(nameof(AutoSwitchOffline));
            }
        }

        /// <summary>
        /// 弱网异常提示
        /// </summary>
        private bool isNoticeWeakNet = true;

        /// <summary>
        /// 弱网异常提示
        /// </summary>
        public bool IsNoticeWeakNet
        {
            // Starts true, so weak-network notices are on for a new instance.
            get { return isNoticeWeakNet; }
            set
            {
                if (isNoticeWeakNet == value) return;
                isNoticeWeakNet = value;
                OnPropertyChanged(nameof(IsNoticeWeakNet));
            }
        }
    }
}
