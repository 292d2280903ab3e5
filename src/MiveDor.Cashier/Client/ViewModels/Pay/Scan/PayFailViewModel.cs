/*
 * Shows a failed scan payment and decides what its single button does. OnNavigatedTo reads a
 * failure message, a pre-pay flag and a result code from the navigation parameters. It keeps the
 * raw message in ShowFailMsg, may rewrite FailMsg into an authorization prompt, and pushes a
 * failed PayResultObject to IPayResult. PerformConfirmCmd branches on that same state: result code
 * "02" starts QueryPayAuth, a pre-pay failure goes back in the region journal when it can, and
 * other cases close the "MaskHost" mask.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using Prism.Services.Dialogs;
using MiveDor.Cashier.Client.Assests;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Client.Views.Pay.Scan;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Infrastructure.Sound;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.UI.View.Extensions;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using PrismMvvm = Prism.Mvvm;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Scan;

/// <summary>
/// 支付失败
/// </summary>
public class PayFailViewModel : MiveDorViewModelBase, INavigationAware
{
    private readonly NavManager _navManager;
    private readonly IDialogService _dialogService;
    private readonly IPayResult _payResult;
    private readonly IMiveDorPayService _miveDorPayService;

    public PayFailViewModel(NavManager navManager, IDialogService dialogService, IPayResult payResult, IMiveDorPayService miveDorPayService)
         : base()
    {
        _navManager = navManager;
        _dialogService = dialogService;
        _payResult = payResult;
        _miveDorPayService = miveDorPayService;
    }

    /// <summary>
    /// Taken from the navigation service on every arrival so the confirm button can return to the
    /// previous view for a retry.
    /// </summary>
    private IRegionNavigationJournal _journal;
    /// <summary>
    /// True only when the caller passed IsPrePayFail; it is cleared on leaving and after confirm so
    /// a later visit without the flag does not inherit it.
    /// </summary>
    private bool _isPrePayFail;

    public bool IsNavigationTarget(NavigationContext navigationContext) => true;

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
        _isPrePayFail = false;
    }

    public void OnNavigatedTo(NavigationContext navigationContext)
    {
        // Defaults are reset on every arrival because IsNavigationTarget returning true lets Prism
        // reuse this same instance.
        BtnText = "确定";
        FailMsg = "支付失败";
        ResultCode = null;
        _isPrePayFail = false;
        _journal = navigationContext.NavigationService.Journal;
        if (navigationContext.Parameters.ContainsKey("PayFailMsg"))
        {
            FailMsg = navigationContext.Parameters.GetValue<string>("PayFailMsg");
        }
        if (navigationContext.Parameters.ContainsKey("IsPrePayFail"))
        {
            _isPrePayFail = navigationContext.Parameters.GetValue<bool>("IsPrePayFail");
            BtnText = "重新发起支付";
        }
        // Captured before the rewrite below, so ShowFailMsg keeps the raw phrase that QueryPayAuth
        // matches on, while FailMsg may be replaced with text that no longer contains it.
        ShowFailMsg = FailMsg;
        if (navigationContext.Parameters.ContainsKey("ResultCode"))
        {
            ResultCode = navigationContext.Parameters.GetValue<string>("ResultCode");
            if (ResultCode == "02")
            {
                // Only result code "02" with one of these two phrases becomes an authorization
                // prompt: the first phrase maps to WeChat, the second to Alipay, and the button
                // text changes. Any other message keeps the defaults.
                if (FailMsg.Contains("需补齐相关资料") || FailMsg.Contains("商户未认证"))
                {
                    if (FailMsg.Contains("需补齐相关资料"))
                    {
                        FailMsg = "您未完成微信授权验证，当前收款失败。为保障收款功能可用，请尽快完成微信授权验证。";
                    }
                    else if (FailMsg.Contains("商户未认证"))
                    {
                        FailMsg = "您未完成支付宝授权验证，当前收款失败。为保障收款功能可用，请尽快完成支付宝授权验证。";

                    }
                    BtnText = "前往授权";
                }
            }
        }
        // Built after the rewrite, so the UI receives the authorization text when it applies.
        PayResultObject payresult = new() { Result = false, ResultMessage = FailMsg };
        //支付失败更新到UI
        _payResult.SetPayResult(payresult);

        // Fire-and-forget voice prompt run on the thread pool, so navigation does not wait for the
        // sound.
        if (_isPrePayFail)
        {
            Task.Run(async () => await SoundUtil.Play("请出示正确的付款码"));
        }
    }

    public ICommand ConfirmCmd => confirmCmd ?? (confirmCmd = new DelegateCommand(PerformConfirmCmd));

    private DelegateCommand confirmCmd;

    private void PerformConfirmCmd()
    {
        // Checked first, so an authorization failure takes the query path even when the pre-pay
        // flag is also set.
        if (ResultCode == "02")
        {
            QueryPayAuth(ShowFailMsg);
        }
        else
        if (_isPrePayFail)
        {
            // Going back reaches the previous view in the journal; with no history the mask is
            // closed instead.
            if (_journal != null && _journal.CanGoBack)
            {
                _journal.GoBack();
            }
            else
            {
                _navManager.CloseMask("MaskHost");
            }
        }
        else
        {
            _navManager.CloseMask("MaskHost");
        }
        _isPrePayFail = false;
    }

    /// <summary>
    /// async void, so PerformConfirmCmd does not wait for it. The phrase matching mirrors
    /// OnNavigatedTo: the first phrase queries "wx", the second "ali", and with neither the mask
    /// just closes.
    /// </summary>
    public async void QueryPayAuth(string PayFailMsg)
    {
        MobilePayAuthReq model = new MobilePayAuthReq();
        model.merchant_no = PosInfo.MerchantNo;
        var typeName = string.Empty;
        if (PayFailMsg.Contains("需补齐相关资料"))
        {
            typeName = "微信";
            model.query_type = "wx";
        }
        else if (PayFailMsg.Contains("商户未认证"))
        {
            typeName = "支付宝";
            model.query_type = "ali";
        }
        if (string.IsNullOrEmpty(model.query_type))
        {
            _navManager.CloseMask("MaskHost");
            return;
        }
        var ret = await _miveDorPayService.QueryAuthentication(model);
        // On a null, unsuccessful or empty reply nothing below runs: the mask stays open and no
        // dialog appears.
        if (ret != null && ret.Success)
        {
            if (ret.ReturnData != null)
            {

                if (model.query_type == "wx")
                {
                    // The cached auth info is replaced only when its status differs; a null cache
                    // counts as different.
                    if (Pos.Instance.WX_PayAuthInfo?.authentication_status != ret.ReturnData.authentication_status)
                    {
                        Pos.Instance.WX_PayAuthInfo = ret.ReturnData;
                    }
                }
                else if (model.query_type == "ali")
                {
                    if (Pos.Instance.ZFB_PayAuthInfo?.authentication_status != ret.ReturnData.authentication_status)
                    {
                        Pos.Instance.ZFB_PayAuthInfo = ret.ReturnData;
                    }

                }
                _navManager.CloseMask("MaskHost");
                // Status "0" shows a notice that no application was started; any other status
                // opens AuthorizationVerificationView with the whole reply serialized as JSON plus
                // the query type.
                if (ret.ReturnData.authentication_status == "0")
                {
                    OKCancelDialogResult ckc = new OKCancelDialogResult()
                    {
                        CustomTitle = "未发起支付申请？",
                        CustomText = $"检测到您的商户未发起{typeName}支付认证申请，请联系客户经理说明情况，以便协助您完成后续认证",
                        ConfirmText = "我知道了"
                    };
                    ckc.ShowDialogTopmostMask();
                }
                else
                {
                    var jsondata = Newtonsoft.Json.JsonConvert.SerializeObject(ret.ReturnData);
                    var dialogParameters = new DialogParameters();
                    dialogParameters.Add("jsondata", jsondata);
                    dialogParameters.Add("AuthType", model.query_type);
                    _dialogService.ShowDialog(nameof(AuthorizationVerificationView), dialogParameters, dr => { });
                }
            }
        }
    }

    private string failMsg;

    public string FailMsg
    {
        get { return failMsg; }

        set
        {

            // The ordinal comparison skips SetProperty, and so the change notification, when the
            // text is unchanged.
            if (string.Equals(failMsg, value, StringComparison.Ordinal))
            {
                return;
            }

            SetProperty(ref failMsg, value);
        }
    }

    private string resultCode;

    public string ResultCode
    {
        get { return resultCode; }

        set
        {

            if (string.Equals(resultCode, value, StringComparison.Ordinal))
            {
                return;
            }

            SetProperty(ref resultCode, value);
            // Also raises a FailMsg change so bindings on the message refresh.
            OnPropertyChanged(nameof(FailMsg));
        }
    }
    private string btnText;

    public string BtnText
    {
        get { return btnText; }

        set
        {

            if (string.Equals(btnText, value, StringComparison.Ordinal))
            {
                return;
            }

            SetProperty(ref btnText, value);
        }
    }
    private string showFailMsg;
    /// <summary>
    /// 显示支付失败消息的内容
    /// </summary>
    public string ShowFailMsg
    {
        get { return showFailMsg; }

        set
        {

            if (string.Equals(showFailMsg, value, StringComparison.Ordinal))
            {
                return;
            }

            SetProperty(ref showFailMsg, value);
            // Raises a FailMsg change as well as its own.
            OnPropertyChanged(nameof(FailMsg));
        }
    }
}
