/*
 * Shows a signed payment QR code for the current order, then polls the pay service until the order
 * is settled, fails or runs out of attempts. On each navigation to the view, OnNavigatedTo creates
 * a new terminal trace and time, signs and encodes the payment URL, records a pay context, and
 * starts StartQueryPayStatus without awaiting it. The close, clear and abnormal-order commands
 * share the _isPollingCancelled flag with that loop, and each sets it to stop polling. Alongside
 * this, LoadAuth queries the wx and ali merchant authentication status and drives the bindable
 * status texts and the prompt behind PayAuthCommand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using HandyControl.Controls;
using Mapster;
using Newtonsoft.Json;
using NLog;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;
using MiveDor.Cashier.Business.Context;
using MiveDor.Cashier.Client.Assests;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels.Pay.Home;
using MiveDor.Cashier.Client.Views.Pay.Scan;
using MiveDor.Cashier.Client.Views.Pay.Wap;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Sound;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Content;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.Pay.Item;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Pay;
using MiveDor.Cashier.UI.View.Extensions;
using Application = System.Windows.Application;
using TextBox = System.Windows.Controls.TextBox;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Wap
{
    public class WapPayMainViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDialogService _dialogService;

        private readonly NavManager _navManager;
        private PayHomeViewModel _payHomeViewModel;
        private HandyControl.Controls.TextBox _textBox;
       
        private readonly IExecuteMergePay _executeMergePay;
        private readonly IOperationCheck _operationCheck;
        private readonly PendingOrderService _pendingOrderService;
        private decimal receivableMoney;
        /// <summary>
        /// Copied from PayHomeViewModel.ReceivableMoney on every navigation to this view; _money
        /// and the QR amount are taken from it.
        /// </summary>
        public decimal ReceivableMoney
        {
            get { return receivableMoney; }
            set
            {
                if (receivableMoney == value) return;
                SetProperty(ref receivableMoney, value);
            }
        }

        private readonly MorePayViewModel _morePayViewModel;
        private BitmapImage _qrCodeImage;
        public BitmapImage QRCodeImage
        {
            get => _qrCodeImage;
            set
            {
                // Besides QRCodeImage itself, change notifications for ZoomQRCodeImage and
                // ZoomQRCodeImage2 are raised, so bindings using those names refresh whenever a
                // new code image is set.
                if (Equals(_qrCodeImage, value))
                {
                    return;
                }

                SetProperty(ref _qrCodeImage, value);
                OnPropertyChanged("ZoomQRCodeImage");
                OnPropertyChanged("ZoomQRCodeImage2");
            }
        }
        /// <summary>
        /// 是否显示授权检测
        /// </summary>
        private bool isVisCheckAuth;
        /// <summary>
        /// Set false at the start of each LoadAuth run and true only when at least one channel
        /// returned a status that is not yet "5".
        /// </summary>
        public bool IsVisCheckAuth
        {
            get { return isVisCheckAuth; }
            set
            {
                if (isVisCheckAuth == value)
                {
                    return;
                }
                //设置是否显示检测
                isVisCheckAuth = value;
                OnPropertyChanged("IsVisCheckAuth");
            }
        }      
        /// <summary>
        /// Serialized auth results kept between PayAuth calls; each is only overwritten when the
        /// matching PayInfo is non-null, so an earlier JSON stays if a later query returned null.
        /// </summary>
        private string wxpayAuth_json;
        private string alipayAuth_json;
        private string wx_BtnText;
        public string WX_BtnText
        {
            get
            {
                return wx_BtnText;
            }
            set
            {
                if (string.Equals(wx_BtnText, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref wx_BtnText, value);
            }
        }
        private string wx_AuthStatus;
        /// <summary>
        /// Setting null hides the wx auth entry. Any non-null value shows it and resets the button
        /// text before the status code is mapped to WX_AuthStateText.
        /// </summary>
        public string WX_AuthStatus
        {
            get
            {
                return wx_AuthStatus;
            }
            set
            {
                if (string.Equals(wx_AuthStatus, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref wx_AuthStatus, value);
                // Visibility follows null, not emptiness: an empty status string still shows the
                // entry, and because "" matches no case it leaves WX_AuthStateText unchanged.
                IsShowWXPayAuth = wx_AuthStatus != null;
                if (IsShowWXPayAuth)
                {
                    WX_BtnText = "微信认证";
                    // "2", "3" and "4" share one prompt text, and "0" and "5" clear the state
                    // text. Only "5" also switches the button to its success text. A code outside
                    // "0" to "6" keeps the previous state text.
                    switch (this.wx_AuthStatus)
                    {
                        case "0":
                            WX_AuthStateText = "";
                            break;
                        case "1":
                            WX_AuthStateText = "上游审核中";
                            break;
                        case "2":
                            WX_AuthStateText = "去认证";
                            break;
                        case "3":
                            WX_AuthStateText = "去认证";
                            break;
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
                    }
                }
            }
        }
        private string wx_AuthStateText;
        public string WX_AuthStateText
        {
            get
            {
                return wx_AuthStateText;
            }
            set
            {
                if (string.Equals(wx_AuthStateText, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref wx_AuthStateText, value);
            }
        }
        private string zfb_BtnText;
        public string ZFB_BtnText
        {
            get
            {
                return zfb_BtnText;
            }
            set
            {
                if (string.Equals(zfb_BtnText, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref zfb_BtnText, value);
            }
        }
        private string zfb_AuthStatus;
        /// <summary>
        /// Mirrors WX_AuthStatus for the ali channel: null hides the entry, and any other value
        /// resets ZFB_BtnText and maps the code through the same "0" to "6" table.
        /// </summary>
        public string ZFB_AuthStatus
        {
            get
            {
                return zfb_AuthStatus;
            }
            set
            {
                if (string.Equals(zfb_AuthStatus, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref zfb_AuthStatus, value);
                IsShowAliPayAuth = zfb_AuthStatus != null;
                if (IsShowAliPayAuth)
                {
                    ZFB_BtnText = "支付宝认证";
                    switch (this.zfb_AuthStatus)
                    {
                        case "0":
                            ZFB_AuthStateText = "";
                            break;
                        case "1":
                            ZFB_AuthStateText = "上游审核中";
                            break;
                        case "2":
                            ZFB_AuthStateText = "去认证";
                            break;
                        case "3":
                            ZFB_AuthStateText = "去认证";
                            break;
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
                    }
                }
            }
        }
        private string zfb_AuthStateText;
        public string ZFB_AuthStateText
        {
            get
            {
                return zfb_AuthStateText;
            }
            set
            {
                if (string.Equals(zfb_AuthStateText, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(ref zfb_AuthStateText, value);
            }
        }
        private bool isShowWXPayAuth;
        /// <summary>
        /// Derived from WX_AuthStatus in its setter rather than set on its own.
        /// </summary>
        public bool IsShowWXPayAuth
        {
            get
            {
                return isShowWXPayAuth;
            }
            set
            {
                if (this.isShowWXPayAuth == value)
                {
                    return;
                }
                SetProperty(ref isShowWXPayAuth, value);
            }
        }
        private bool isShowAliPayAuth;
        public bool IsShowAliPayAuth
        {
            get
            {
                return isShowAliPayAuth;
            }
            set
            {
                if (this.isShowAliPayAuth == value)
                {
                    return;
                }
                SetProperty(ref isShowAliPayAuth, value);
            }
        }
        private MobilePayAuthResult wx_PayInfo;
        /// <summary>
        /// Last result of CheckPayAuth("wx"). It is null when that query returned nothing, and it
        /// is serialized for the verification dialog in PayAuth.
        /// </summary>
        public MobilePayAuthResult WX_PayInfo
        {
            get
            {
                return wx_PayInfo;
            }
            set
            {
                if (Equals(wx_PayInfo, value))
                {
                    return;
                }
                SetProperty(ref wx_PayInfo, value);
            }
        }
        private MobilePayAuthResult zfb_PayInfo;
        public MobilePayAuthResult ZFB_PayInfo
        {
            get
            {
                return zfb_PayInfo;
            }
            set
            {
                if (Equals(zfb_PayInfo, value))
                {
                    return;
                }
                SetProperty(ref zfb_PayInfo, value);
            }
        }
        /// <summary>
        /// Takes "wx" or "ali" as its parameter; any other non-empty string still opens the dialog,
        /// but without a jsondata entry.
        /// </summary>
        public DelegateCommand<string> PayAuthCommand { get; }

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// The base is given null. The OfflineCodeAnimationEvent subscription lets another
        /// component start the QR animation on this view.
        /// </summary>
        public WapPayMainViewModel(IRegionManager regionManager,
            IContainerProvider containerProvider,
            IEventAggregator eventAggregator,
            IDialogService dialogService,
            PayHomeViewModel payHomeViewModel,
            MorePayViewModel morePayViewModel,
            IMiveDorPayService miveDorPayService,
            IExecuteMergePay executeMergePay,
            PendingOrderService pendingOrderService,
            IPayResult payResult,
            IOfflineOrder offlineOrder,
            IOperationCheck operationCheck,
                NavManager navManager) : base(null)
        {
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _containerProvider = containerProvider;
            _dialogService = dialogService;
            _payHomeViewModel = payHomeViewModel;
            _morePayViewModel = morePayViewModel;
            _miveDorPayService = miveDorPayService;
            _executeMergePay = executeMergePay;
            _pendingOrderService = pendingOrderService;
            _payResult = payResult;
            _navManager = navManager;
            _offlineOrder = offlineOrder;
            _operationCheck = operationCheck;

            _eventAggregator.GetEvent<OfflineCodeAnimationEvent>().Subscribe(OnStartAnimation);

            PayAuthCommand = new DelegateCommand<string>(PayAuth);
        }

        /// <summary>
        /// 加载认证
        /// </summary>
        private void LoadAuth()
        {
            // Hidden first so the prompt stays off while the query runs and on every early return
            // below.
            IsVisCheckAuth = false;
            //在线模式请求网格是否有认证请求
            if (!GlobalData.Instance.IsOnline)
            {
                return;
            }
            // The Pos instance flag gates whether any status query is made at all.
            if (!Pos.Instance.canQuerStatus)
            {
                return;
            }
            //两个渠道都已认证成功则不再请求
            if (Pos.Instance.WX_PayAuthInfo?.authentication_status == "5" &&
                Pos.Instance.ZFB_PayAuthInfo?.authentication_status == "5")
            {
                return;
            }
            // Skipped when the cached Pos auth info of both channels already reports "5".
            // Otherwise both channels are queried one after the other on a pool thread, wx first
            // and then ali.
            Task.Run(async () =>
            {
                //请求微信认证
                var wxStatus = await _operationCheck.CheckPayAuth("wx");
                WX_PayInfo = wxStatus;
                //请求支付宝认证
                var aliStatus = await _operationCheck.CheckPayAuth("ali");
                ZFB_PayInfo = aliStatus;

                // The status properties change UI-bound text and visibility, so they are set on
                // the dispatcher thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    //没有任何渠道认证
                    if (wxStatus == null && aliStatus == null)
                    {
                        IsVisCheckAuth = false;
                        return;
                    }
                    // A null result leaves that channel's status null, which hides its entry
                    // through the status setter.
                    WX_AuthStatus = WX_PayInfo?.authentication_status;
                    ZFB_AuthStatus = ZFB_PayInfo?.authentication_status;
                    //已有渠道全部认证成功就不显示认证
                    if ((WX_AuthStatus == "5" && ZFB_AuthStatus == "5") ||
                        (string.IsNullOrEmpty(WX_AuthStatus) && ZFB_AuthStatus == "5") ||
                        (string.IsNullOrEmpty(ZFB_AuthStatus) && WX_AuthStatus == "5"))
                    {
                        IsVisCheckAuth = false;
                        return;
                    }
                    // Also reached when results came back but both statuses are null or empty,
                    // since none of the hiding conditions match.
                    IsVisCheckAuth = true;

                });

            });
        }
        /// <summary>
        /// Opens the authorization dialog for one channel, unless that channel is already at "5"
        /// (nothing happens) or at "0" (an information message is shown instead).
        /// </summary>
        private void PayAuth(string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                return;
            }
            if ((type == "wx" && WX_AuthStatus == "5") || (type == "ali" && ZFB_AuthStatus == "5"))
            {
                return;
            }
            if ((type == "wx" && WX_AuthStatus == "0") || (type == "ali" && ZFB_AuthStatus == "0"))
            {
                // Discarded result: the message only informs, and the method returns whatever the
                // user picks.
                _ = new OKCancelDialogResult()
                {
                    CustomTitle = "未发起支付申请？",
                    CustomText = "检测到您的商户未发起支付认证申请，请联系客户经理说明情况，以便协助您完成后续认证",
                    ConfirmText = "我知道了"
                }.ShowDialogTopmostMask();
                return;
            }
            // Both channels' JSON is sent whatever the type, so the dialog can show either one.
            // jsondata carries only the selected channel, and only when its JSON is non-empty.
            if (WX_PayInfo != null)
            {
                wxpayAuth_json = JsonConvert.SerializeObject(WX_PayInfo);
            }
            if (ZFB_PayInfo != null)
            {
                alipayAuth_json = JsonConvert.SerializeObject(ZFB_PayInfo);
            }
            var parameter = new DialogParameters();
            parameter.Add("AuthType", type);
            parameter.Add("wxpayAuth_json", wxpayAuth_json);
            parameter.Add("alipayAuth_json", alipayAuth_json);
            if (type == "wx" && !string.IsNullOrEmpty(wxpayAuth_json))
            {
                parameter.Add("jsondata", wxpayAuth_json);
            }
            else if (type == "ali" && !string.IsNullOrEmpty(alipayAuth_json))
            {
                parameter.Add("jsondata", alipayAuth_json);
            }
            // Only an OK result triggers LoadAuth, which queries again and recomputes the status
            // texts and IsVisCheckAuth.
            _dialogService.ShowDialog("AuthorizationVerificationView", parameter, dr =>
            {
                if (dr.Result == ButtonResult.OK)
                {
                    LoadAuth();
                }
            });
        }
        /// <summary>
        /// Returning false makes Prism create a new view and view model for each navigation instead
        /// of reusing this one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return false;
        }

        /// <summary>
        /// Undoes the OnNavigatedTo changes: the close control visibility event is published with
        /// true, and the QR pay flag is cleared.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            _eventAggregator.GetEvent<PayCloseVisChangedEvent>().Publish(true);
            PayConfig.IsQRCodePay = false;
        }
        private DelegateCommand closeCmd;
        private Prism.Ioc.IContainerProvider _containerProvider;

        /// <summary>
        /// Written by OnNavigatedTo (false) and by the close, clear and abnormal-order commands
        /// (true). StartQueryPayStatus reads it between its awaits.
        /// </summary>
        private bool _isPollingCancelled;
        /// <summary>
        /// Trace and time are created once per navigation and shared by the signed URL, the
        /// PayContext, the poll request and the abnormal order record, so all of them point at the
        /// same order.
        /// </summary>
        private string terminal_trace;
        private string terminal_time;
        private decimal _money;
        private readonly IMiveDorPayService _miveDorPayService;
        private readonly IPayResult _payResult;
        private readonly IOfflineOrder _offlineOrder;
        private ResponsePay _responsePay;
        /// <summary>
        /// Every step depends on the new trace and time, so they are generated before the URL, the
        /// context and the polling that use them.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _eventAggregator.GetEvent<PayTitleBackgroundChangedEvent>().Publish("#E5ECF7");
            ReceivableMoney = _payHomeViewModel.ReceivableMoney;
            _isPollingCancelled = false;
            // A new trace on each entry matches repeated_trace=1 below, which the inline comment
            // marks as a trace that may not repeat.
            terminal_trace = OrderNoUtil.GetTerminalTrace(SysOrderType.Normal, false);
            terminal_time = DateTimeExtensions.FormatyyyyMMddHHmmss(DateTime.Now);
            _money = ReceivableMoney.ToDecimal();

            var url = UrlHelper.CreateUrl(ApplicationConfig.Pay, "open/wap/110/pay");
            // The signature covers only this dictionary. pay_type, appended to the URL later, is
            // not part of it, so any field added to the signature must also be added here.
            Dictionary<string, string> dictionaryParam = new Dictionary<string, string>
                {
                    { "merchant_no", PosInfo.MerchantNo},
                    { "terminal_id", PosInfo.TerminalNo},
                    { "terminal_trace", terminal_trace},
                    { "terminal_time", terminal_time},
                    { "total_fee",MoneyHelper.YuanToFen(_money).ToString()}, //订单总金额
                    { "auto_pay","1"}, //是否是自动支付
                    { "repeated_trace","1"},//用于标识订单号是否可重复（0表示可重复，1表示不可重复
                    { "operator_id",Global.UserInfo.userId},//用于标识一台收银机上的操作员
                };
            //拼接验签参数
            var signClient = new BaseService();
            // KeySign's result is upper-cased before it goes into the URL.
            string key_sign = signClient.KeySign(dictionaryParam).ToUpper();
            //拼接URL
            StringBuilder sb = new StringBuilder();
            // The query string starts with "?&" because every parameter, the first included, is
            // appended with a leading ampersand.
            sb.Append($"{url}" + "?");
            sb.Append("&auto_pay=1");
            sb.Append("&pay_type=000");
            sb.Append($"&merchant_no={PosInfo.MerchantNo}");
            sb.Append($"&operator_id={Global.UserInfo.userId}");
            sb.Append($"&terminal_id=" + PosInfo.TerminalNo);
            sb.Append($"&terminal_trace=" + terminal_trace);
            sb.Append($"&terminal_time=" + terminal_time);
            sb.Append($"&total_fee=" + MoneyHelper.YuanToFen(_money).ToString());
            sb.Append($"&repeated_trace=1");
            sb.Append($"&key_sign=" + key_sign);
            string text = sb.ToString();

            // The whole signed URL is encoded in the code, and setting the property also refreshes
            // the zoom bindings.
            QRCodeImage = QrCoderHelper.GenerateQRCode(text);

           
            // Paired with the true published in OnNavigatedFrom.
            _eventAggregator.GetEvent<PayCloseVisChangedEvent>().Publish(false);

            // Both checks only log; the pay context is still created and polling still starts.
            if (!PayConfig.IsOnlineMode)
            {
                _logger.Debug("离线模式下，不用发起请求离线码轮询");
            }
            if (!GlobalData.Instance.IsOnline)
            {
                _logger.Debug("当前网络不可用，不用发起请求离线码轮询");
            }


            // The cached pay mode "04" is mapped with Mapster to MiveDorPosPayMode before the pay
            // info is pre-created with it.
            var payment = CacheDataProvider.GetPayMode("04");

            var miveDorPayModel = payment.Adapt<MiveDorPosPayMode>();

            var context = new PayContext();//Model.Content
            context.TerminalTime = terminal_time;//接收终端时间，客户端本地系统时间
            context.TerminalTrace = terminal_trace;//接收终端订单号

            // Stores the context with this trace and time as the current pay info on the order
            // singleton.
            OrderViewModel.Instance.PreCreatePayInfo(miveDorPayModel, context);//把context存到CurrentPayInfo里

            // 向服务端发起支付查询，轮询结果
            StartQueryPayStatus(terminal_trace, terminal_time);//开始轮询

            // 同步二维码到副屏
            _eventAggregator.GetEvent<ViceScreenMessageEvent>().Publish(
                new MessageBase(MessageOpType.FreshWapPay, new object[] { true, QRCodeImage }));
            // Stays true until OnNavigatedFrom clears it. LoadAuth runs last, so the QR code and
            // polling start before the auth query.
            PayConfig.IsQRCodePay = true;
            LoadAuth();
        }
        /// <summary>
        /// Starts the QrCodeAnimation storyboard on the first active WapPayMainView in the PayMain
        /// region. It returns quietly when no such view is active or the resource is not a
        /// Storyboard.
        /// </summary>
        private void OnStartAnimation()
        {
            WapPayMainView wapPayMain = null;
            var views = _regionManager.Regions["PayMain"].ActiveViews;
            for (int i = 0; i < views.Count(); i++)
            {
                if (views.ElementAt(i) is WapPayMainView useControl)
                {
                    wapPayMain = useControl;
                    break;
                }
            }

            if (wapPayMain == null)
            {
                return;
            }

            var storyboard = wapPayMain.FindResource("QrCodeAnimation") as Storyboard;
            if (storyboard == null)
            {
                return;
            }

            storyboard.Begin();

       
        }

        /// <summary>
        /// 轮询查询支付结果
        /// </summary>
        private async void StartQueryPayStatus(string terminal_trace, string terminal_time)
        {
            // Waits 2000 ms before the first query. OnNavigatedTo does not await this method, so
            // it runs on after that method returns.
            await Task.Delay(2000);
            var requestQueryPay = new RequestQueryPay
            {
                terminal_trace = terminal_trace,
                terminal_time = terminal_time
            };
            requestQueryPay.Url = ApplicationConfig.Pay;

            // Up to 15 queries, each preceded by a delay of PollingInterval.GetPollValue(i + 1).
            // The flag is checked before the delay, after it and after the query, so a
            // cancellation during a pending request stops the loop before the result is acted on.
            for (int i = 0; i < 15; i++)
            {
                if (_isPollingCancelled)
                {
                    _logger.Info("离线码轮询已取消");
                    return;
                }
                _logger.Info(string.Format("离线码轮询第 {0} 次...", i + 1));
                await Task.Delay(PollingInterval.GetPollValue(i + 1));
                if (_isPollingCancelled)
                {
                    _logger.Info("离线码轮询已取消");
                    return;
                }

                string result = await _miveDorPayService.QueryAsync(requestQueryPay);
                if (_isPollingCancelled)
                {
                    _logger.Info("离线码轮询已取消");
                    return;
                }
                // An empty reply, or one that fails to deserialize, uses up one attempt without
                // ending the loop.
                if (string.IsNullOrEmpty(result))
                {
                    _logger.Info("离线码查询返回结果为空，继续轮询");
                    continue;
                }

                ResponsePay responsePay = null;
                try
                {
                    responsePay = JsonConvert.DeserializeObject<ResponsePay>(result);
                }
                catch (Exception e)
                {
                    _logger.Error(e, "支付请求响应数据反序列化ResponsePay失败");
                }
                if (responsePay == null)
                {
                    continue;
                }

                // A ReturnCode other than "01" ends the loop as a failure, unless the message says
                // the order does not exist yet. In that case polling continues, since the order
                // may not have been created on the server.
                if (responsePay.ReturnCode != "01")
                {
                    //订单信息不存在时继续轮询
                    if (!responsePay.ReturnMsg.Contains("订单信息不存在"))
                    {
                        PayFail(responsePay);
                        return;
                    }
                    continue;
                }

                // ResultCode "01" goes to Success and "02" to PayFail. "03" keeps polling, and any
                // other code is a failure.
                switch (responsePay.ResultCode)
                {
                    case "01":
                        Success(responsePay);
                        return;
                    case "02":
                        PayFail(responsePay);
                        return;
                    case "03":
                        InPayment();
                        break;
                    default:
                        PayFail(responsePay);
                        return;
                }
            }
            // Reached only after all 15 attempts end without a final answer. It just logs, and the
            // user stays on this view.
            TimeOut();
        }

        private void InPayment()
        {
        }

        /// <summary>
        /// The pending order is deleted before the success handling. PerformAbnormalOrderCmd also
        /// enters here with a synthesized response.
        /// </summary>
        private void Success(ResponsePay responsePay)
        {
            long orderId = OrderViewModel.Instance.CurrentEntireOrder.OrderID;
            _pendingOrderService.DeletePendingOrder(orderId, TradeOrderType.Normal);
            _responsePay = responsePay;
            PaymentSuccess(responsePay);
        }

        /// <summary>
        /// The payment result is made of a single item whose amount comes from total_fee converted
        /// back with MoneyHelper.FenToYuan. After that, a SearchOrder message goes to the main
        /// view.
        /// </summary>
        private void PaymentSuccess(ResponsePay responsePay)
        {
            _morePayViewModel.OnPaymentSuccess(responsePay);
            _navManager.CloseMask("MaskHost");
            var payResultObject = new PayResultObject();
            payResultObject.PayResultItems = new ObservableCollection<PayResultItem>
            {
                new PayResultItem
                {
                    Amount = MoneyHelper.FenToYuan(responsePay.total_fee.ToInt()),
                    Title = "离线码支付"
                }
            };
            _payResult.SetPayResult(payResultObject);
            _eventAggregator.GetEvent<MainMessageEvent>().Publish(
                new MessageBase(MessageOpType.SearchOrder));
        }

        /// <summary>
        /// The pending order is removed and the failure sound played. PayFailView is then opened in
        /// PayMain, with the server's ReturnMsg as PayFailMsg.
        /// </summary>
        private void PayFail(ResponsePay response)
        {
            long orderId = OrderViewModel.Instance.CurrentEntireOrder.OrderID;
            _pendingOrderService.DeletePendingOrder(orderId, TradeOrderType.Normal);
            SoundUtil.Play("支付失败", -1);
            _morePayViewModel.OnPaymentFail(response);
            var parameters = new NavigationParameters();
            parameters.Add("PayFailMsg", response.ReturnMsg);
            _navManager.RequestNavigate<PayFailView>("PayMain", parameters, false);
        }

        private void TimeOut()
        {
            // Only logs, per its message: offline-code orders are handled through the
            // abnormal-order path, so no timeout page is opened.
            _logger.Info("离线码支付超时，由于离线码本身支持异常订单，所以无需转到超时页面");
        }

        public ICommand CloseCmd
        {
            get
            {
                // Created on first access and reused after that.
                return closeCmd ?? (closeCmd = new DelegateCommand(PerformCloseCmd));
            }
        }

        /// <summary>
        /// Cancellation is set first, so a poll that is still pending does not act on the order
        /// being closed.
        /// </summary>
        void PerformCloseCmd()
        {

            _isPollingCancelled = true;//取消轮询
            long orderId = OrderViewModel.Instance.CurrentEntireOrder.OrderID;
            //由于第三方支付服务器有可能还是会通知我们支付成功，所以删除挂单的数据分开处理
            _pendingOrderService.DeletePendingOrder(orderId, TradeOrderType.Normal);

            // Tells the secondary screen to drop the QR code, with false in place of
            // OnNavigatedTo's true. The aggregator here comes from GlobalContainer, not the
            // injected one.
            GlobalContainer.Resolve<IEventAggregator>().GetEvent<ViceScreenMessageEvent>().Publish(new MessageBase(MessageOpType.FreshWapPay, new object[] { false, QRCodeImage }));
            //如果是快捷通,则返回到交易界面
            if (OrderViewModel.Instance.CurrentEntireOrder.OrderInfo.IsQuickOrder)
            {
                OrderViewModel.Instance.DropOrder();
                _navManager.NavigateGoBack("PayMain");
            }
            else
            {

                _navManager.CloseMask("MaskHost");

                _eventAggregator.GetEvent<FreshCancelPayEvent>().Publish();

                _eventAggregator.GetEvent<MainMessageEvent>().Publish(
                     new MessageBase(MessageOpType.SearchOrder));

            }
        }

         /// <summary>
         /// Chooses by business version instead of order type: Quick goes back in PayMain, and
         /// every other version closes the MaskHost mask.
         /// </summary>
         void MergeChangePayType()
        {
            //如果在快捷通模式下
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.Quick)
            {
                _navManager.NavigateGoBack("PayMain");
            }
            else
            {
                _navManager.CloseMask("MaskHost");
            }
        }
        private DelegateCommand abnormalOrderCmd;
        public ICommand AbnormalOrderCmd
        {
            get
            {
                return abnormalOrderCmd ?? (abnormalOrderCmd = new DelegateCommand(PerformAbnormalOrderCmd));
            }
        }

        /// <summary>
        /// Records the order as offline and as an error order stamped with this view's trace and
        /// time. It then stops polling and finishes through Success with a synthesized response, so
        /// the sale completes without a server confirmation.
        /// </summary>
        void PerformAbnormalOrderCmd()
        {
            _offlineOrder.AddOfflineOrder();
            var order = OrderViewModel.Instance.CurrentEntireOrder.OrderInfo;
            order.TerminalTime = terminal_time;
            order.TerminalTrace = terminal_trace;
            OrderViewModel.Instance.AddErrorOrder(order);
            _isPollingCancelled = true;//取消轮询
            // out_trade_no is left empty and pay_trace repeats the terminal trace. total_fee is
            // _money in fen, which PaymentSuccess turns back into yuan for the result item.
            var responsePay = new ResponsePay();
            responsePay.out_trade_no = "";
            responsePay.merchant_no = PosInfo.MerchantNo;
            responsePay.pay_trace = terminal_trace;
            responsePay.terminal_trace = terminal_trace;
            responsePay.terminal_time = terminal_time;
            responsePay.total_fee = MoneyHelper.YuanToFen(_money).ToString();
            responsePay.IsOfflineOrder = true;
            _logger.Info("离线码手动加入离线订单，trace："+ terminal_trace+"，time："+ terminal_time);
            Success(responsePay);
           
        }

        private DelegateCommand clearProduckCmd;
        public ICommand ClearProduckCmd
        {
            get
            {
                return clearProduckCmd ?? (clearProduckCmd = new DelegateCommand(PerformClearProduckCmd));
            }
        }
        /// <summary>
        /// Removes the pending order before cancelling the poll, clears the secondary screen and
        /// the mask, then drops the order through MorePayViewModel's OrderVM.
        /// </summary>
        void PerformClearProduckCmd()
        {
            long orderId = OrderViewModel.Instance.CurrentEntireOrder.OrderID;
            //由于第三方支付服务器有可能还是会通知我们支付成功，所以删除挂单的数据分开处理
            _pendingOrderService.DeletePendingOrder(orderId, TradeOrderType.Normal);
            _isPollingCancelled = true;//取消轮询
            GlobalContainer.Resolve<IEventAggregator>().GetEvent<ViceScreenMessageEvent>().Publish(new MessageBase(MessageOpType.FreshWapPay, new object[] { false, QRCodeImage }));
            _navManager.CloseMask("MaskHost");
            _morePayViewModel.OrderVM.DropOrder();

            //如果是快捷通,原先支付宝播报还需要加载下一个订单需要重播
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.SmartQuick)
            {
                _eventAggregator.GetEvent<FreshWeightPayCloseEvent>().Publish();
            }
        }
    }
}
