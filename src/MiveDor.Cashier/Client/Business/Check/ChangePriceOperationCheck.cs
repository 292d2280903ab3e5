/*
 * Holds the guards that run before cashier operations. Each guard either returns, so the operation
 * can go ahead, or throws OperationCancelledException with USER_CANCEL, often after navigating to
 * an explanatory view. ActivetionCheck first checks activation through the top bar view model and
 * calls AccessCheck only when opType is 1. AccessCheck queries the merchant access status and
 * caches the 信用开启 state in ShareData. CheckPayAuth records payment authentication results on
 * Pos.Instance, OperationCheck handles a whole-order price change on the pay home screen, and
 * OfflineFuncCheck blocks work while offline.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Prism.Ioc;
using Prism.Services.Dialogs;
using MiveDor.Cashier.Client.Assests;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels.NavigationBar;
using MiveDor.Cashier.Client.ViewModels.Pay.Home;
using MiveDor.Cashier.Client.Views.Activation;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Infrastructure.Model.Login;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.RequestParam.Login;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using Newtonsoft.Json;
using Prism.Regions;

namespace MiveDor.Cashier.Client.Business.Check
{
    public class ChangePriceOperationCheck : IOperationCheck
    {
        private readonly IContainerProvider _containerProvider;
        private readonly ILoginService _loginService;
        private readonly NavManager _navManager;
        
        private readonly IDialogService _dialogService;
        private readonly IMiveDorPayService _miveDorPayService;

    
        public ChangePriceOperationCheck(IContainerProvider containerProvider,
                                         ILoginService loginService,
                                         NavManager navManager,
                                         IDialogService dialogService,
                                         IMiveDorPayService miveDorPayService)
        {
            _dialogService = dialogService;
            _containerProvider = containerProvider;
            _loginService = loginService;
            _navManager = navManager;
            _miveDorPayService = miveDorPayService;
        }

        /// <summary>
        /// Resolved lazily on the first ActivetionCheck call and reused afterwards.
        /// </summary>
        private MainTopBarViewModel _mainTopBarViewModel;
        /// <summary>
        /// 激活与鉴权检查
        /// </summary>
        /// <param name="opType">如果未激活  打完激活后  进入主界面  0： 不做操作  1打开开单界面</param>
        /// <returns></returns>
        public async Task ActivetionCheck(int opType = 0)
        {

            if (_mainTopBarViewModel == null)
            {
                _mainTopBarViewModel = _containerProvider.Resolve<MainTopBarViewModel>();
            }
            // An inactive terminal is sent to the activation view and the operation is cancelled.
            // The current status is passed along as "_ActivStatus".
            if (_mainTopBarViewModel.ActivationStatus == ActivationStatus.NotActivated)
            {
                this._containerProvider.Resolve<ActivatMainView>();
                NavigationParameters navigationParameters = new NavigationParameters
                {
                    {
                        "_ActivStatus", _mainTopBarViewModel.ActivationStatus
                    }
                };
                // The region name joins NAV_DOWN with this class name, so it ends in
                // "ChangePriceOperationCheck".
                this._containerProvider.Resolve<NavManager>().RequestNavigate<ActivatMainView>($"{StringLiterals.NAV_DOWN}{GetType().Name}", navigationParameters);
                throw new OperationCancelledException(MiveDorErrorCode.USER_CANCEL);
            }
            else
            {
                // Any opType other than 1 passes once activation is confirmed and skips the access
                // check entirely.
                if (opType != 1)
                {
                    return;
                }

                await AccessCheck(opType);
            }
        }

        /// <summary>
        /// 鉴权开启检查
        /// </summary>
        /// <param name="opType"></param>
        /// <param name="breakCallBack">opType==0时执行的方法</param>
        /// <param name="obj">参数</param>
        /// <returns></returns>
        public async Task AccessCheck(int opType, Action<object> breakCallBack = null, object obj = null)
        {
            // Only 信用开启 is cached as a passing state, so every other status queries the server
            // again on each call.
            if (ShareData.AccessStatus == AccessStatus.信用开启)
            {
                return;
            }
             
            var response = await _loginService.MerchantAccessQuery(null);
            // A null response, a failed response or empty data cancels. A toast is shown only when
            // the server supplied a message.
            if (response == null || !response.Success || String.IsNullOrEmpty(response.data))
            {
                if (!String.IsNullOrEmpty(response?.ReturnMsg))
                {
                    Toast.Show(StringLiterals.ENQUERY_ACCESSS_STATUS_FAIL + response.ReturnMsg);
                }
                throw new OperationCancelledException(MiveDorErrorCode.USER_CANCEL);
            }

            // data holds JSON that is deserialized here. The access URL and login info are updated
            // before the status switch, so this happens for every status.
            response.ReturnData = response.data.ToObject<MerchantAccessResultData>();
            ShareData.AccessQrCode = response.ReturnData.accessUrl;
            AccessHelper.UpdateLogionInfo(response.ReturnData);

            // Only 信用开启 breaks out and lets the method return normally. Every other branch ends by
            // throwing.
            switch ((AccessStatus)response.ReturnData.accessStatus)
            {
                case AccessStatus.信用开启:
                    ShareData.AccessStatus = AccessStatus.信用开启;
                    break;
                case AccessStatus.限制开单:
                    // Unlike the expired-contract case, this status is not written to ShareData,
                    // so the next call queries again.
                    OpenAccessLimitPage(response?.ReturnData);
                    throw new OperationCancelledException(MiveDorErrorCode.USER_CANCEL);
                case AccessStatus.合同过期:
                    ShareData.AccessStatus = AccessStatus.合同过期;
                    // The top bar is refreshed after the expired status is stored, so it can
                    // reflect the new state.
                    GlobalContainer.Resolve<MainTopBarViewModel>().ActivationStatusChange();
                    OpenAccessLimitPage(response?.ReturnData);
                    throw new OperationCancelledException(MiveDorErrorCode.USER_CANCEL);
                case AccessStatus.合同审核中:
                    // The receiving accounts and phone are passed as separate navigation
                    // parameters for the verification view.
                    NavigationParameters navigationParameters = new NavigationParameters
                    {
                        {
                            "receiveAccountInfoResps",
                            response?.ReturnData.receiveAccountInfoResps
                        },
                        {
                            "phone",
                            response?.ReturnData.phone
                        }
                    };
                    _navManager.RequestNavigate<VerifyReceiptPaymentView>($"{StringLiterals.NAV_DOWN}{GetType().Name}", navigationParameters);
                    throw new OperationCancelledException(MiveDorErrorCode.USER_CANCEL);
                default:
                    ShareData.AccessStatus = AccessStatus.未开启信用;
                    // Only opType 1 opens the merchant access view. breakCallBack is invoked with
                    // obj whenever it is supplied, whatever the opType, and the operation is
                    // cancelled in either case.
                    if (opType == 1)
                    {
                        _navManager.RequestNavigate<MerchantAccessView>($"{StringLiterals.NAV_DOWN}{GetType().Name}");
                    }
                    breakCallBack?.Invoke(obj);
                    throw new OperationCancelledException(MiveDorErrorCode.USER_CANCEL);
            }

        }
        /// <summary>
        /// 打开鉴权受限提示界面
        /// </summary>
        /// <param name="data"></param>
        private void OpenAccessLimitPage(MerchantAccessResultData data)
        {
            // The whole result is passed as a JSON string under "data". A null result serializes
            // to "null".
            var strData = JsonConvert.SerializeObject(data);

            NavigationParameters navigationParameters = new NavigationParameters
            {
                {
                    "data", strData
                }
            };
            _navManager.RequestNavigate<AccessStatusView>($"{StringLiterals.NAV_DOWN}{GetType().Name}", navigationParameters);

        }

        /// <summary>
        /// 弹窗关闭后取消操作
        /// </summary>
        /// <param name="result"></param>
        private void DialogCallBack(IDialogResult result)
        {
            throw new OperationCancelledException(MiveDorErrorCode.USER_CANCEL);
        }

        /// <summary>
        /// 授权扫品验证
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public async Task<MobilePayAuthResult> CheckPayAuth(string type)
        {
            // Returns null when the response is null or unsuccessful.
            var response = await _miveDorPayService.QueryAuthentication(new MobilePayAuthReq() { merchant_no = PosInfo.MerchantNo, query_type = type });
            if (response != null && response.Success)
            {
                // A can_query_status other than 1, including a null ReturnData, clears
                // Pos.Instance.canQuerStatus. It then returns at once without storing any auth
                // info. This method never sets the flag back to true.
                if (response.ReturnData?.can_query_status != 1)
                {
                    Pos.Instance.canQuerStatus = false;
                    return response.ReturnData;
                }

                // WeChat or Alipay auth info is stored only when authentication_status equals
                // Order_OkStatus. Otherwise any earlier stored value is left unchanged. Other type
                // values store nothing but still return the data.
                if (type == PaymentTypeEnum.WECHAT)
                {
                    if (response.ReturnData?.authentication_status == LocalConstant.Order_OkStatus)
                    {
                        Pos.Instance.WX_PayAuthInfo = response.ReturnData;
                    }
                }
                if (type == PaymentTypeEnum.ALIPAY)
                {
                    if (response.ReturnData?.authentication_status == LocalConstant.Order_OkStatus)
                    {
                        Pos.Instance.ZFB_PayAuthInfo = response.ReturnData;
                    }
                }

                return response.ReturnData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 页面操作前的改价检查：收银首页已整单改价时，先确认取消改价才能继续（会员价会重新计算）
        /// </summary>
        public void OperationCheck<T>(T viewModel)
        {
            // Passes without prompting for any view model other than PayHomeViewModel, or when no
            // whole-order price change is applied.
            if (!(viewModel is PayHomeViewModel payHomeViewModel) || !payHomeViewModel.OrderPreferentialVM.UseChangePrice)
            {
                return;
            }

            var isContinue = XMessageBox.ShowMiveDorYesCancel("当前订单已整单改价，继续将取消改价，是否继续？", StringLiterals.WARNING_TIP, StringLiterals.CONTINUE, StringLiterals.RETURN);
            // Declining or closing the prompt cancels the operation and leaves the price change in
            // place.
            if (isContinue != true)
            {
                throw new OperationCancelledException(MiveDorErrorCode.USER_CANCEL);
            }

            // The change price command toggles, so executing it while a change is applied
            // removes it.
            payHomeViewModel.OrderPreferentialVM.ChangePriceCmd.Execute();
        }

        /// <summary>
        /// 离线模式功能限制
        /// </summary>
        public void OfflineFuncCheck()
        {
            // Offline, a warning toast is shown and the operation is cancelled. Online, the method
            // simply returns.
            if (!GlobalData.Instance.IsOnline)
            {
                Toast.Show(StringLiterals.CAN_NOT_OPERA_OFFLINE, MessageBoxImage.Warning);
                throw new OperationCancelledException(MiveDorErrorCode.USER_CANCEL);
            }
        }
    }
}
