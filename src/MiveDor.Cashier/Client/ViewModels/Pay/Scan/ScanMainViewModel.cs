/*
 * Drives the scan-to-pay screen. OnNavigatedTo reads the PayContext and an optional
 * MergePayContext to set the amount due, arms the NFC reader if configured, starts a background
 * check of the "wx" and "ali" authentication status, and moves focus to the scanner text box. A
 * scanned, typed or NFC-read code goes to PerformInputEnterCmd, which validates it and navigates
 * the "PayMain" region to either the failure view or the pending view with the updated PayContext.
 * The auth status strings set the button texts, state texts and visibility flags, and PayAuth
 * opens a dialog that reloads them on OK. The text box and view captured in OnNavigatedTo are
 * needed later by the slide commands and by OnNavigatedFrom, so those calls depend on that earlier
 * lookup having found the view.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using MiveDor.Cashier.Client.Assests;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views.Pay.Scan;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.Content;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.Pay.Item;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Model.ScanModel;
using MiveDor.Cashier.Model.Sys.Setting;
using MiveDor.Cashier.Service.NFC;
using MiveDor.Cashier.Service.Pay;
using MiveDor.Cashier.Service.Sys.Setting;
using MiveDor.Cashier.UI.View.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Scan
{
    public class ScanMainViewModel : MiveDorViewModelBase, INavigationAware
    {
        /// <summary>
        /// Set to true in OnNavigatedTo and false in OnNavigatedFrom. The NFC callback checks this
        /// flag, so a read that arrives after the page is left neither sets PayCode nor submits.
        /// </summary>
        private bool IsOpen;
        private readonly IEventAggregator _eventAggregator;
        private readonly IContainerProvider _containerProvider;
        private readonly IDialogService _dialogService;
        private readonly IPayResult _payResult;
        private readonly IOperationCheck _operationCheck;
        private readonly NavManager _navManager;
        private readonly MorePayViewModel _morePayViewModel;
        /// <summary>
        /// Taken from the active ScanMainView in OnNavigatedTo and null until then. OnNavigatedFrom
        /// (non-NFC branch) and both slide handlers dereference it. Its IsEnabled state records
        /// whether the manual-input panel is open: false while it is shown.
        /// </summary>
        private TextBox _inputCodeTextBox;
        /// <summary>
        /// Holds the same view as the text box; its inputPayCode field takes focus while manual
        /// input is open.
        /// </summary>
        private ScanMainView _scanMain;
        /// <summary>
        /// 是否查看认证
        /// </summary>
        private bool isVisCheckAuth = false;
        public bool IsVisCheckAuth
        {
            get { return isVisCheckAuth; }
            set
            {
                if (isVisCheckAuth == value)
                    return;

                isVisCheckAuth = value;
                OnPropertyChanged("IsVisCheckAuth");
            }
        }
        /// <summary>
        /// JSON snapshots of WX_PayInfo and ZFB_PayInfo, built in PayAuth for the auth dialog. They
        /// are reassigned only when the matching info is non-null and are cleared on leaving the
        /// page.
        /// </summary>
        private string wxpayAuth_json;
        private string alipayAuth_json;

        /// <summary>
        /// 闪付项
        /// </summary>
        private ObservableCollection<PayResultItem> _payItems;
        /// <summary>
        /// 是否显示汇总支付
        /// </summary>
        private bool _isMergePayToScan;

        private string wx_BtnText;
        private string wx_AuthStatus;
        private string wx_AuthStateText;

        private string zfb_BtnText;
        private string zfb_AuthStatus;
        private string zfb_AuthStateText;

        private bool isShowPayAuth;
        private bool isShowWXPayAuth;
        private bool isShowAliPayAuth;

        private MobilePayAuthResult wx_PayInfo;
        private MobilePayAuthResult zfb_PayInfo;
        /// <summary>
        /// Non-null only when the navigation parameters contain "MergePayContext". When set,
        /// submitting a code replaces the PayContext amount with the scanpay share of the merged
        /// payment.
        /// </summary>
        private MergePayContext _mergePayContext;
        private readonly PendingOrderService _pendingOrderService;
        private readonly PosSettingService _posSettingService;
        /// <summary>
        /// 外卡请求到的终端流水号
        /// </summary>
        private string TerminalTrace;
        /// <summary>
        /// 外卡请求的时间
        /// </summary>
        private string TerminalTime;
        private PayContext _payContext;

        public ICommand SlideInCompletedCommand { get; }
        public ICommand SlideOutCompletedCommand { get; }
        public DelegateCommand<string> PayAuthCommand { get; }

        /// <summary>
        /// 闪付项
        /// </summary>
        public ObservableCollection<PayResultItem> PayItems
        {
            get { return _payItems; }
            set
            {
                if (Equals(_payItems, value)) return;
                SetProperty(ref _payItems, value, nameof(PayItems));
            }
        }

        private string _payCode;
        public string PayCode
        {
            get { return _payCode; }
            set
            {
                if (string.Equals(_payCode, value, StringComparison.Ordinal)) return;
                SetProperty(ref _payCode, value, nameof(PayCode));
                // Also raises a change notification for "IsPayCode", so anything bound to that
                // name re-reads on every code change.
                OnPropertyChanged("IsPayCode");
            }
        }

        public bool IsMergePayToScan
        {
            get { return _isMergePayToScan; }
            set
            {
                if (_isMergePayToScan == value)
                    return;
                SetProperty(ref _isMergePayToScan, value, nameof(IsMergePayToScan));
            }
        }

        public string WX_BtnText
        {
            get { return wx_BtnText; }
            set
            {
                if (string.Equals(wx_BtnText, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref wx_BtnText, value, nameof(WX_BtnText));
            }
        }

        public string WX_AuthStatus
        {
            get { return wx_AuthStatus; }
            set
            {
                if (string.Equals(wx_AuthStatus, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref wx_AuthStatus, value, nameof(WX_AuthStatus));
                // A null status hides the "wx" auth block. Any non-null value first resets the
                // button text to the default and then lets the switch override the texts. For
                // example, "5" clears the state text and shows the success button text, and "2",
                // "3" or "4" all show "去认证". An unlisted value leaves the previous state text
                // unchanged.
                IsShowWXPayAuth = wx_AuthStatus != null;
                if (IsShowWXPayAuth)
                {
                    // The button text is reset before the switch, so a status that moves away from
                    // "5" drops the success wording.
                    WX_BtnText = "微信认证";
                    switch (wx_AuthStatus)
                    {
                        case "0":
                            WX_AuthStateText = "";
                            break;
                        case "1":
                            WX_AuthStateText = "上游审核中";
                            break;
                        case "2":
                        case "3":
                        case "4":
                            WX_AuthStateText = "去认证";
                            break;
                        case "5":
                            WX_AuthStateText = "";
                            WX_BtnText = "微信认证成功";
                            break;
                        case "6":
                            WX_AuthStateText = "审核失败";
                            break;
                        default:
                            break;
                    }
                }

            }
        }

        public string WX_AuthStateText
        {
            get { return wx_AuthStateText; }
            set
            {
                if (string.Equals(wx_AuthStateText, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref wx_AuthStateText, value, nameof(WX_AuthStateText));
            }
        }

        public string ZFB_BtnText
        {
            get { return zfb_BtnText; }
            set
            {
                if (string.Equals(zfb_BtnText, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref zfb_BtnText, value, nameof(ZFB_BtnText));
            }
        }

        public string ZFB_AuthStatus
        {
            get { return zfb_AuthStatus; }
            set
            {
                if (string.Equals(zfb_AuthStatus, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref zfb_AuthStatus, value, nameof(ZFB_AuthStatus));
                // Mirrors WX_AuthStatus for "ali": null hides the block, and the switch maps the
                // same status strings to the ZFB texts.
                IsShowAliPayAuth = zfb_AuthStatus != null;
                if (IsShowAliPayAuth)
                {
                    ZFB_BtnText = "支付宝认证";
                    switch (zfb_AuthStatus)
                    {
                        case "0":
                            ZFB_AuthStateText = "";
                            break;
                        case "1":
                            ZFB_AuthStateText = "上游审核中";
                            break;
                        case "2":
                        case "3":
                        case "4":
                            ZFB_AuthStateText = "去认证";
                            break;
                        case "5":
                            ZFB_AuthStateText = "";
                            ZFB_BtnText = "支付宝认证成功";
                            break;
                        case "6":
                            ZFB_AuthStateText = "审核失败";
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        public string ZFB_AuthStateText
        {
            get { return zfb_AuthStateText; }
            set
            {
                if (string.Equals(zfb_AuthStateText, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref zfb_AuthStateText, value, nameof(ZFB_AuthStateText));
            }
        }

        public bool IsShowPayAuth
        {
            get { return isShowPayAuth; }
            set
            {
                if (isShowPayAuth == value)
                    return;
                SetProperty(ref isShowPayAuth, value, nameof(IsShowPayAuth));
            }
        }

        public bool IsShowWXPayAuth
        {
            get { return isShowWXPayAuth; }
            set
            {
                if (isShowWXPayAuth == value)
                    return;
                SetProperty(ref isShowWXPayAuth, value, nameof(IsShowWXPayAuth));
            }
        }

        public bool IsShowAliPayAuth
        {
            get { return isShowAliPayAuth; }
            set
            {
                if (isShowAliPayAuth == value)
                    return;
                SetProperty(ref isShowAliPayAuth, value, nameof(IsShowAliPayAuth));
            }
        }

        public MobilePayAuthResult WX_PayInfo
        {
            get { return wx_PayInfo; }
            set
            {
                if (Equals(wx_PayInfo, value)) return;
                SetProperty(ref wx_PayInfo, value, nameof(WX_PayInfo));
            }
        }

        public MobilePayAuthResult ZFB_PayInfo
        {
            get { return zfb_PayInfo; }
            set
            {
                if (Equals(zfb_PayInfo, value)) return;
                SetProperty(ref zfb_PayInfo, value, nameof(ZFB_PayInfo));
            }
        }

        /// <summary>
        /// Parses an entered code into an IsOk flag, a PayType and a PayCode; PerformInputEnterCmd
        /// relies on all three.
        /// </summary>
        private readonly PayCodeValidator _payCodeValidator = new PayCodeValidator();

        public ScanMainViewModel(IEventAggregator eventAggregator,
            IRegionManager regionManager, IDialogService dialogService,
            PendingOrderService pendingOrderService,
            PosSettingService posSettingService,
            MorePayViewModel morePayViewModel,
            IContainerProvider containerProvider,
            IOperationCheck operationCheck,
            NavManager navManager,
            IPayResult payResult) : base(regionManager)
        {
            _morePayViewModel = morePayViewModel;
            _eventAggregator = eventAggregator;
            _navManager = navManager;
            _dialogService = dialogService;
            _pendingOrderService = pendingOrderService;
            _posSettingService = posSettingService;
            _containerProvider = containerProvider;
            _operationCheck = operationCheck;
            _payResult = payResult;
            // These commands are bound to the manual-input panel's slide animations and run once
            // each animation finishes.
            SlideInCompletedCommand = new DelegateCommand(OnSlideInCompleted);
            SlideOutCompletedCommand = new DelegateCommand(OnSlideOutCompleted);


            // The command parameter is expected to be "wx" or "ali"; PayAuth ignores null or empty
            // values.
            PayAuthCommand = new DelegateCommand<string>(PayAuth);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Cleared first, so any NFC result that arrives from now on is ignored by the callback
            // registered in OnNavigatedTo.
            IsOpen = false;
            if (GlobalObject.SaleConfig.IsNFC)
            {
                // Calls the NFC cashier with amount "0" and OperateType.Pop. Its callback can
                // still set PayCode when the code type is "nfccashier".
                _containerProvider.Resolve<NfcCasher>().NfcCasherPay("0", OperateType.Pop, true, (result, barCode, codeType, errorMsg) =>
                {
                    if (result && codeType == "nfccashier")  //业务确认无错误则执行实体方法
                    {
                        PayCode = barCode;
                    }
                });
            }
            else
            {
                // A disabled scanner box means the manual-input panel was open, so the half-typed
                // code is discarded.
                if (!_inputCodeTextBox.IsEnabled)
                    PayCode = string.Empty;
            }

            // The auth JSON is cleared so the next visit's dialog does not get stale data from
            // this one.
            wxpayAuth_json = string.Empty;
            alipayAuth_json = string.Empty;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            IsOpen = true;
            // The trace is cleared so a value from an earlier visit is not copied into the next
            // PayContext.
            TerminalTrace = null;

            PayItems = new ObservableCollection<PayResultItem>();

            // The context is shared by reference and later mutated in PerformInputEnterCmd. A new
            // empty one stands in when the parameter is absent, so those writes have a target.
            _payContext = navigationContext.Parameters.GetValue<PayContext>("ScanPayContext"); ;
            if (_payContext == null)
                _payContext = new PayContext();

            ReceivableMoney = _payContext.ReceivableAmount;
            IsMergePayToScan = false;
            // In a merged payment, the items are copied into a new collection. The amount due
            // becomes the scanpay entry's MergeReceivableMoney rather than the PayContext amount;
            // for example, 100 receivable with a scanpay merge share of 30 shows 30.
            if (navigationContext.Parameters.ContainsKey("MergePayContext"))
            {
                _mergePayContext = navigationContext.Parameters["MergePayContext"] as MergePayContext;
                if (_mergePayContext?.PayItems != null)
                {
                    PayItems = new ObservableCollection<PayResultItem>(_mergePayContext.PayItems);
                }
                ReceivableMoney = _mergePayContext.MiveDorPosPayModes.FirstOrDefault(b => b.MiveDorPayType == MiveDorPaymentMethod.scanpay).MergeReceivableMoney;
                IsMergePayToScan = true;
            }
            else
            {
                _mergePayContext = null;
            }
            //如果使用NFC，请求NFC设备调用输入金额
            if (GlobalObject.SaleConfig.IsNFC)
            {
                // Sends the amount due to the NFC device. The callback acts only if the read
                // succeeded, the page is still open and the code type matches
                // GlobalNfc.NFCcashier. It then submits on the UI thread, because
                // PerformInputEnterCmd navigates and touches bound properties.
                _containerProvider.Resolve<NfcCasher>().NfcCasherPay(ReceivableMoney.ToString(), OperateType.Show, true, (result, barCode, codeType, errorMsg) =>
                {
                    if (result && IsOpen && codeType == GlobalNfc.NFCcashier)  //业务确认无错误则执行实体方法
                    {
                        PayCode = barCode;
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            PerformInputEnterCmd();
                        });
                    }
                });
            }

            // Auth status is re-queried on every visit, because it can change between payments.
            LoadAuth();

            var view = regionManager.Regions["PayMain"].ActiveViews.OfType<ScanMainView>().FirstOrDefault();
            if (view != null)
            {
                _scanMain = view;
                _inputCodeTextBox = view.textbox;
                // Focus is deferred to ContextIdle priority so it runs after the view has finished
                // its pending layout work. If manual input is open (scanner box disabled), the
                // manual field takes focus and the scanner box stays disabled.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (!_inputCodeTextBox.IsEnabled)
                    {
                        _scanMain.inputPayCode.Focus();
                        return;
                    }

                    _inputCodeTextBox.IsEnabled = true;
                    _inputCodeTextBox.Focus();
                }), DispatcherPriority.ContextIdle);
            }
        }

        private DelegateCommand closeCommand;
        public ICommand CloseCommand
        {
            get { return closeCommand ?? (closeCommand = new DelegateCommand(Close)); }
        }
        /// <summary>
        /// 用于关闭正在显示的遮罩
        /// </summary>
        private void Close()
        {
            // Closes whatever mask is in "MaskHost"; the payment state and PayCode are left
            // untouched.
            _navManager.CloseMask("MaskHost");
        }

        private DelegateCommand manualInputCmd;
        public ICommand ManualInputCmd
        {
            get { return manualInputCmd ?? (manualInputCmd = new DelegateCommand(PerformManualInputCmd)); }
        }
        private void PerformManualInputCmd()
        {
            // Clears the code so the manual panel opens empty, even if a partial scan was in
            // progress.
            PayCode = string.Empty;
            _logger.Info("点击手动输入");
        }
        /// <summary>
        /// 显示手动输入界面时执行
        /// </summary>
        private void OnSlideInCompleted()
        {
            // Disabling the scanner box keeps further scans out of it while the manual field has
            // focus. OnNavigatedFrom and OnNavigatedTo also read this disabled state to detect
            // manual mode.
            PayCode = string.Empty;
            _inputCodeTextBox.IsEnabled = false;
            _scanMain.inputPayCode.Focus();
            _logger.Info("手动输入界面显示动画完成");
        }
        /// <summary>
        /// 关闭手动输入界面时执行
        /// </summary>
        private void OnSlideOutCompleted()
        {
            // Reverses OnSlideInCompleted: the code is cleared and the scanner box is enabled and
            // focused for the next scan.
            PayCode = string.Empty;
            _inputCodeTextBox.IsEnabled = true;
            _inputCodeTextBox.Focus();
            _logger.Info("手动输入界面关闭动画完成");
        }


        private void PayAuth(string type)
        {
            if (string.IsNullOrEmpty(type))
                return;

            // Status "5" (the state that shows the success button text) needs no dialog, so the
            // click does nothing.
            if ((type == "wx" && WX_AuthStatus == "5") || (type == "ali" && ZFB_AuthStatus == "5"))
                return;
            // Status "0" shows only an informational dialog and returns without opening the auth
            // dialog; the dialog's result is not used.
            if ((type == "wx" && WX_AuthStatus == "0") || (type == "ali" && ZFB_AuthStatus == "0"))
            {
                bool confirmed = new OKCancelDialogResult()
                {
                    CustomTitle = "未发起支付申请？",
                    CustomText = "检测到您的商户未发起支付认证申请，请联系客户经理说明情况，以便协助您完成后续认证",
                    ConfirmText = "我知道了",
                }.ShowDialogTopmostMask().Value;
                return;
            }

            // The info objects come from LoadAuth. A null one keeps any JSON already built earlier
            // in this visit.
            if (WX_PayInfo != null)
            {
                wxpayAuth_json = JsonConvert.SerializeObject(WX_PayInfo);
            }
            if (ZFB_PayInfo != null)
            {
                alipayAuth_json = JsonConvert.SerializeObject(ZFB_PayInfo);
            }
            DialogParameters dialogParameters = new DialogParameters
            {
                {"AuthType",type },
                {"wxpayAuth_json",wxpayAuth_json},
                {"alipayAuth_json",alipayAuth_json},
            };
            // Both JSON strings are always passed, but "jsondata" is added only for the clicked
            // type and only when its JSON is non-empty.
            if (type == "wx" && !string.IsNullOrEmpty(wxpayAuth_json))
            {
                dialogParameters.Add("jsondata", wxpayAuth_json);
            }
            else if (type == "ali" && !string.IsNullOrEmpty(alipayAuth_json))
            {
                dialogParameters.Add("jsondata", alipayAuth_json);
            }
            _dialogService.ShowDialog("AuthorizationVerificationView", dialogParameters, dr =>
            {
                // Only an OK result triggers a reload, so the texts and flags reflect any status
                // change made in the dialog.
                if (dr.Result == ButtonResult.OK)
                {
                    LoadAuth();
                }
            });
        }


        #region 数据请求
        private void LoadAuth()
        {
            // The prompt is hidden up front and stays hidden on every early return below.
            IsShowPayAuth = false;
            // When both cached statuses on Pos.Instance are already "5", no query is made.
            if (Pos.Instance.WX_PayAuthInfo?.authentication_status == "5")
            {
                if (Pos.Instance.ZFB_PayAuthInfo?.authentication_status == "5")
                {
                    IsShowPayAuth = false;
                    return;
                }
            }
            // When Pos.Instance does not allow status queries, the method stops here and the
            // prompt stays hidden.
            if (!Pos.Instance.canQuerStatus)
            {
                return;
            }

            Task.Run(async () =>
            {
                // The "wx" result decides whether "ali" is queried at all. A null result or any
                // can_query_status other than 1 shows the prompt and skips the "ali" query.
                var wxStatus = await _operationCheck.CheckPayAuth("wx");
                WX_PayInfo = wxStatus;
                if (wxStatus?.can_query_status != 1)
                {
                    IsShowPayAuth = true;
                    return;
                }
                var aliStatus = await _operationCheck.CheckPayAuth("ali");
                ZFB_PayInfo = aliStatus;

                // The status strings drive bound texts, so they are applied on the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (wxStatus == null && aliStatus == null)
                    {
                        IsShowPayAuth = false;
                        return;
                    }
                    WX_AuthStatus = WX_PayInfo?.authentication_status;
                    ZFB_AuthStatus = ZFB_PayInfo?.authentication_status;
                    // The prompt is hidden when both statuses are "5", or when one is empty and
                    // the other is "5". For example, "wx" "5" with a null "ali" status hides it,
                    // while "5" with "1" shows it.
                    if ((WX_AuthStatus == "5" && ZFB_AuthStatus == "5") ||
                        (string.IsNullOrEmpty(WX_AuthStatus) && ZFB_AuthStatus == "5") ||
                        (string.IsNullOrEmpty(ZFB_AuthStatus) && WX_AuthStatus == "5"))
                    {
                        IsShowPayAuth = false;
                        return;
                    }
                    IsShowPayAuth = true;
                });
            });
        }
        #endregion

        private decimal receivableMoney;
        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal ReceivableMoney
        {
            get { return receivableMoney; }
            set
            {
                // Equal decimal values are skipped, so re-assigning the same amount raises no
                // notification.
                if (decimal.Equals(receivableMoney, value)) return;
                SetProperty(ref receivableMoney, value, nameof(ReceivableMoney));
            }
        }

        private DelegateCommand inputEnterCmd;
        /// <summary>
        /// 手动输入页面的确定按钮
        /// </summary>
        public ICommand InputEnterCmd
        {
            get { return inputEnterCmd ?? (inputEnterCmd = new DelegateCommand(PerformInputEnterCmd)); }
        }

        private void PerformInputEnterCmd()
        {
            // The code is copied before PayCode is cleared below; the local value is what gets
            // validated and stored.
            String payCode = PayCode;
            _logger.Info("付款码为：" + payCode);
            PayCodeModel result = _payCodeValidator.ValidatePayCode(payCode);
            // An invalid code clears the field and shows the failure view with "IsPrePayFail". The
            // PayContext is left unchanged, so a later valid scan can still use it.
            if (!result.IsOk)
            {
                _logger.Info("无效的付款码：" + result.PayCode + ",将执行清除，转到失败页面");
                PayCode = string.Empty;
                _navManager.RequestNavigate<PayFailView>("PayMain", new NavigationParameters() { { "IsPrePayFail", true }, { "PayFailMsg", "请引导顾客出示正确的付款码" } }, false);
                return;
            }
            _logger.Info($"解析后付款码类型为: {result.PayType}, 付款码: { result.PayCode}");
            // Cleared on success too, so the field is empty if the user returns to this page.
            PayCode = string.Empty;
            // The raw entered code is stored, not result.PayCode; only the payment type comes from
            // the parsed result.
            _payContext.PayCode = payCode;
            _payContext.TerminalTrace = TerminalTrace;
            _payContext.PayType = result.PayType;

            var parameters = new NavigationParameters()
            {
                { "ScanPayContext" , _payContext },
                { "IsPay" , true }
            };
            // For a merged payment, the context amount is overwritten with the scanpay merge
            // share, matching what OnNavigatedTo displayed. The merge context travels on to the
            // pending view.
            if (_mergePayContext != null)
            {
                decimal receivableAmount = _mergePayContext.MiveDorPosPayModes.FirstOrDefault(b => b.MiveDorPayType == MiveDorPaymentMethod.scanpay).MergeReceivableMoney;
                _payContext.ReceivableAmount = receivableAmount;
                parameters.Add("MergePayContext", _mergePayContext);
            }
            // The pending view receives the mutated PayContext plus "IsPay" = true.
            _navManager.RequestNavigate<PayPendingView>("PayMain", parameters, false);
        }
    }
}
