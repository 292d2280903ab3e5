/*
 * Runs a Prism dialog that shows the merchant's authorization state for one payment type ("wx" or
 * "ali") and then checks the other type. OnDialogOpened reads the type, a JSON status record and
 * optional cached JSON for both types from the dialog parameters. It fills the bound titles, icon
 * and QR code from the record's authentication_status. ConfirmMethod then works as a small state
 * machine over the flags IsCompleteAuth, IsCloseWarn, IsChangedAuth and IsEnd: it closes the
 * dialog, checks the other type through QueryOtherAuthStatus, or switches to the other type's QR
 * code through UpdateAuthMethod. OnDialogClosed resets the shared flags through Clear.
 */
using Prism.Commands;
using Prism.Services.Dialogs;
using PropertyChanged;
using System;
using System.Threading.Tasks;
using System.Windows.Media;
using MiveDor.Cashier.Client.Assests;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Infrastructure.Constant;
using NLog;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.UI.View.Extensions;
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Config;

namespace MiveDor.Cashier.Client.ViewModels.Activation
{
    /// <summary>
    /// Each settable auto-property raises change notification through the PropertyChanged weaver,
    /// so plain assignments in the methods below update the bound view.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class AuthorizationVerificationViewModel : IDialogAware
    {
        private readonly ILogger _logger;
        private readonly IMiveDorPayService _miveDorPayService;
        public TimeSpan IntervalSecode { get; } = TimeSpan.FromSeconds(10);
        public string Title { get; set; }

        public event Action<IDialogResult> RequestClose;
        public string TopTitleText { get; set; }
        public string MainTitleText { get; set; }

        public string TypeName { get; set; }
        public bool IsCompleteAuth { get; set; }
        public string ImageIcon { get; set; }

        public bool IsShowStatusTipText { get; set; }
        public bool IsShowStatus3Text { get; set; }
        public bool IsShowStatus6Text { get; set; }
        public string StatusTipText { get; set; }
        public string AuthType { get; set; }
        public string BtnText { get; set; }
        public string QRCodeImg { get; set; }
        public ImageSource WXQRCodeImg { get; set; }

        public bool IsImage { get; set; }

        public string QR_id { get; set; }

        public string RightImg { get; set; }
        /// <summary>
        /// Status record for the type the dialog was opened with, parsed from the "jsondata"
        /// parameter.
        /// </summary>
        public MobilePayAuthResult MobilePayAuthResult { get; set; }
        /// <summary>
        /// Status record for the opposite type, filled by Load or by QueryOtherAuthStatus from
        /// cached JSON.
        /// </summary>
        public MobilePayAuthResult OtherMobilePayAuthResult { get; set; }

        /// <summary>
        /// IsCloseWarn means the other type still needs authorization: Cancel asks before closing
        /// and Confirm switches to that type's QR code. IsChangedAuth means the shown QR code
        /// belongs to the other type. IsEnd makes the next Confirm close with OK.
        /// </summary>
        public bool IsCloseWarn { get; set; }
        public bool IsChangedAuth { get; set; }
        public bool IsEnd { get; set; }
        public bool IsWXAuthor { get; set; }
        public int Num { get; set; } = 1;
        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand ConfirmCommand { get; set; }
        public AuthorizationVerificationViewModel(IMiveDorPayService miveDorPayService, ILogger logger)
        {
            _logger = logger;
            _miveDorPayService = miveDorPayService;
            CancelCommand = new DelegateCommand(CancelMethod);
            ConfirmCommand = new DelegateCommand(ConfirmMethod);
        }

        /// <summary>
        /// Asks the service for the merchant's record of the given query type. Only a successful
        /// reply with data replaces OtherMobilePayAuthResult; any other outcome is just logged and
        /// the previous value is kept.
        /// </summary>
        public async Task Load(string type)
        {
            MobilePayAuthReq authReq = new MobilePayAuthReq();
            authReq.merchant_no = PosInfo.MerchantNo;
            authReq.query_type = type;
            var result = await _miveDorPayService.QueryAuthentication(authReq);
            if (result != null && result.Success)
            {
                if (result.ReturnData != null)
                {
                    OtherMobilePayAuthResult = result.ReturnData;
                }
            }
            else
            {
                _logger.Info("支付认证失败：" + result?.ReturnMsg);
            }
        }

        /// <summary>
        /// Clears the status-tip visibility, the progress flags and the QR fields on close;
        /// OnDialogOpened sets the titles and button text again on the next open.
        /// </summary>
        public void Clear()
        {
            IsShowStatusTipText = false;
            IsShowStatus3Text = false;
            IsShowStatus6Text = false;
            IsCompleteAuth = false;
            IsChangedAuth = false;
            QR_id = string.Empty;
            QRCodeImg = string.Empty;
            TypeName = string.Empty;
        }
        private void CancelMethod()
        {
            // Without a pending warning, Cancel closes at once.
            if (!IsCloseWarn)
            {
                RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
            }
            else
            {
                // The confirm button of this prompt continues the authorization, so only a false
                // result closes the dialog.
                bool? dialogResult = new OKCancelDialogResult()
                {
                    CustomTitle = "退出支付认证？",
                    CustomText = $"为避免影响后续正常收款，请完成{AuthType}认证。",
                    ConfirmText = "继续认证"
                }.ShowDialogTopmostMask();
                if (!dialogResult.Value)
                {
                    RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
                }
            }
        }

        /// <summary>
        /// Branches are tried in order. Example: opened with "wx" and status "3", the first click
        /// shows the submitted text and checks "ali". If that status is "2", the second click shows
        /// the ali QR code, the third shows the submitted text and sets IsEnd, and the fourth
        /// closes with OK.
        /// </summary>
        private void ConfirmMethod()
        {
            if (IsCloseWarn)
            {
                UpdateAuthMethod();
                return;
            }

            // IsChangedAuth is set only by UpdateAuthMethod, so this runs after the other type's
            // QR code was shown; setting IsEnd makes the next click close.
            if (IsChangedAuth)
            {
                IsCompleteAuth = false;
                TopTitleText = TypeName + "授权已提交";
                MainTitleText = "系统会在1 - 3 个工作日内完成处理，授权完成后即可使用" + TypeName + "收款功能";
                BtnText = "关闭";
                IsShowStatusTipText = false;
                IsEnd = true;
                IsChangedAuth = false;
                return;
            }

            if (IsEnd)
            {
                RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
            }
            else
            {
                IsEnd = false;
                IsCloseWarn = false;
                // With no record from OnDialogOpened the status is null, which falls to default
                // and closes with Cancel.
                switch (MobilePayAuthResult?.authentication_status)
                {
                    case "1":
                        RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
                        break;
                    case "6":
                        RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
                        break;
                    case "2":
                    case "3":
                    case "4":
                        // IsCompleteAuth is true when OnDialogOpened showed a QR code for this
                        // type.
                        if (IsCompleteAuth)
                        {
                            // A fresh empty record means a failed Load leaves
                            // authentication_status null, which QueryOtherAuthStatus treats as
                            // nothing left to authorize.
                            OtherMobilePayAuthResult = new MobilePayAuthResult();
                            IsCompleteAuth = false;
                            IsShowStatusTipText = false;
                            IsShowStatus3Text = false;
                            TopTitleText = TypeName + "授权已提交";
                            MainTitleText = "系统会在1 - 3 个工作日内完成处理，授权完成后即可使用" + TypeName + "收款功能";
                            // Checks the type opposite to the opened one, using that type's cached
                            // JSON when the caller passed it.
                            if (_type == "wx")
                            {
                                QueryOtherAuthStatus(alipayAuth_json, "ali");
                            }
                            else
                            {
                                QueryOtherAuthStatus(wxpayAuth_json, "wx");
                            }
                        }
                        else
                        {
                            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
                        }

                        break;
                    default:
                        RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
                        break;
                }

            }
        }
        /// <summary>
        /// Runs as async void from ConfirmMethod, so the properties change only after Load
        /// finishes. A null status ends the flow with a close button. Statuses "2", "3" and "4"
        /// prompt for the other type and arm IsCloseWarn. Any other status only sets the close
        /// text; IsCompleteAuth is already false there, so the next Confirm closes with Cancel.
        /// </summary>
        private async void QueryOtherAuthStatus(string jsonStr,string type)
        {
            if (string.IsNullOrEmpty(jsonStr))
            {
                await Load(type);
            }
            else
            {
                OtherMobilePayAuthResult = JsonConvert.DeserializeObject<MobilePayAuthResult>(jsonStr);
            }
            if (OtherMobilePayAuthResult.authentication_status == null)
            {
                IsEnd = true;
                BtnText = "关闭";
            }
            else if (OtherMobilePayAuthResult.authentication_status == "2" || OtherMobilePayAuthResult.authentication_status == "3" || OtherMobilePayAuthResult.authentication_status == "4")
            {
                IsShowStatusTipText = true;
                IsShowStatus3Text = true;
                StatusTipText = "为确保后续" + AuthType + "收款功能也能正常使用，请继续进行";
                // The button label follows _type, while the image below follows the queried type
                // argument.
                BtnText = _type == "ali" ? "微信授权" : "支付宝授权";
                IsCloseWarn = true;
                if (type == "wx")
                {
                    IsWXAuthor = true;
                    RightImg = "pack://application:,,,/MiveDor.Cashier.UI;component/Images/Pay/MiveDor/wx_mini.png";
                }
                else
                {
                    IsWXAuthor = false;
                    RightImg = "pack://application:,,,/MiveDor.Cashier.UI;component/Images/Pay/MiveDor/zfb_min.png";
                }
            }
            else
            {
                BtnText = "关闭";
            }


        }
        /// <summary>
        /// Switches the dialog to OtherMobilePayAuthResult's QR code. It uses the same source rules
        /// as OnDialogOpened and sets IsChangedAuth for the next Confirm.
        /// </summary>
        private void UpdateAuthMethod()
        {
            IsChangedAuth = true;
            BtnText = "我已完成授权";
            IsCompleteAuth = true;
            IsImage = false;
            // From here on, titles built from TypeName name the other type.
            TypeName = AuthType;
            TopTitleText = TypeName + "授权认证";
            IsCloseWarn = false;
            // With no qrcode_data, the static channel URL and channel_id are shown. A qrcode_data
            // value without "http" is decoded as base64 into WXQRCodeImg; otherwise it is used as
            // an image URL. In both qrcode_data cases sub_mch_id becomes the shown ID.
            if (string.IsNullOrEmpty(OtherMobilePayAuthResult.qrcode_data))
            {
                QRCodeImg = OtherMobilePayAuthResult.pay_channel_static_url;
                QR_id = OtherMobilePayAuthResult.channel_id;
            }
            else
            {
                if (!OtherMobilePayAuthResult.qrcode_data.Contains("http"))
                {
                    IsImage = true;
                    WXQRCodeImg = ImageHelper.CreateImageByBase64(OtherMobilePayAuthResult.qrcode_data);
                }
                else
                {
                    QRCodeImg = OtherMobilePayAuthResult.qrcode_data;
                }
                QR_id = OtherMobilePayAuthResult.sub_mch_id;
            }
        }

        /// <summary>
        /// Closing is never blocked here; the warning prompt lives in CancelMethod.
        /// </summary>
        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
            Clear();
        }
        /// <summary>
        /// _type is the type the dialog was opened with. The two JSON fields hold cached status
        /// records from the caller and may be null, which makes QueryOtherAuthStatus call Load.
        /// </summary>
        string _type;
        string wxpayAuth_json;
        string alipayAuth_json;
        /// <summary>
        /// Reads the parameters "AuthType", "wxpayAuth_json", "alipayAuth_json" and "jsondata". An
        /// unknown or missing AuthType leaves TypeName and the titles unchanged.
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            BtnText = "关闭";
            ImageIcon = "pack://application:,,,/MiveDor.Cashier.UI;component/Images/Common/MessageIcon/successIcon.png";
            _type = parameters?.GetValue<string>("AuthType");
            if (!string.IsNullOrEmpty(_type))
            {
                switch (_type)
                {
                    case "wx":
                        IsWXAuthor = true;
                        TopTitleText = "微信授权验证";
                        TypeName = "微信";
                        RightImg = "pack://application:,,,/MiveDor.Cashier.UI;component/Images/Pay/MiveDor/wx_mini.png";
                        break;
                    case "ali":
                        IsWXAuthor = false;
                        TopTitleText = "支付宝授权验证";
                        TypeName = "支付宝";
                        RightImg = "pack://application:,,,/MiveDor.Cashier.UI;component/Images/Pay/MiveDor/zfb_min.png";
                        break;
                } 
            }

            MainTitleText = "系统会在1 - 3 个工作日内完成处理，授权完成后即可使用" + TypeName + "收款功能";
            // AuthType holds the display name of the opposite type: "ali" gives the wx label, and
            // any other _type, even null, gives the ali label.
            AuthType = _type == "ali" ? "微信" : "支付宝";
            wxpayAuth_json = parameters?.GetValue<string>("wxpayAuth_json");
            alipayAuth_json = parameters?.GetValue<string>("alipayAuth_json");
            var jsondata = parameters?.GetValue<string>("jsondata");
            // Without jsondata the dialog keeps only the titles and the close button.
            if (string.IsNullOrEmpty(jsondata)) return;
            MobilePayAuthResult = JsonConvert.DeserializeObject<MobilePayAuthResult>(jsondata);
            // Status "1" keeps the close button. Status "6" switches to the error icon and
            // rejection texts. Every other status shows the QR code and arms IsCompleteAuth for
            // ConfirmMethod.
            if (MobilePayAuthResult.authentication_status == "1")
            {
                TopTitleText = "上游审核中";
                IsShowStatusTipText = false;
            }
            else if (MobilePayAuthResult.authentication_status == "6")
            {
                ImageIcon = "pack://application:,,,/MiveDor.Cashier.UI;component/Images/Common/MessageIcon/errorIcon.png";
                TopTitleText = TypeName + "授权已驳回";
                MainTitleText = "请尽快联系客户经理，说明授权验证驳回情况，以便协助您";
                StatusTipText = "核对信息或重新提交申请";
                IsShowStatusTipText = true;
                IsShowStatus6Text = true;
                IsShowStatus3Text = false;
            }
            else
            {
                BtnText = "我已完成授权";
                IsCompleteAuth = true;
                IsImage = false;
                // The same QR source rules as UpdateAuthMethod, applied to this type's record.
                if (string.IsNullOrEmpty(MobilePayAuthResult.qrcode_data))
                {
                    QRCodeImg = MobilePayAuthResult.pay_channel_static_url;
                    QR_id = MobilePayAuthResult.channel_id;
                }
                else
                {
                    if (!MobilePayAuthResult.qrcode_data.Contains("http"))
                    {
                        IsImage = true;
                        WXQRCodeImg = ImageHelper.CreateImageByBase64(MobilePayAuthResult.qrcode_data);
                    }
                    else
                    {
                        QRCodeImg = MobilePayAuthResult.qrcode_data;
                    }
                    QR_id = MobilePayAuthResult.sub_mch_id;
                }

                StatusTipText = "为确保后续" + AuthType + "收款功能也能正常使用，请继续进行";
            }
        }
    }
}
