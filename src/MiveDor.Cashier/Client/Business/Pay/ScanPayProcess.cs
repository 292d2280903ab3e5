/*
 * Handles a payment code read by the scanner. ScanCode takes the global lock, validates the code,
 * and checks that the current order has items and that the scan and pre-pay checks pass. It then
 * opens the pay popup and sends its main region to the pending view. That view gets a PayContext
 * with the receivable amount, the code and the pay type from validation. Every early exit calls
 * Global.Unlock; the success path returns with the lock still held.
 */
using System.Linq;
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Client.ViewModels.Pay.Home;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Client.Views.Pay.Scan;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.Content;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.ScanModel;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Toast;

namespace MiveDor.Cashier.Client.Business.Pay
{
    public class ScanPayProcess : LogBase, IScanPayCode
    {
        private readonly PayHomeViewModel _payHomeViewModel;
        private readonly PayCommandManager _payCommandManager;
        private readonly NavManager _navManager;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// The validation result carries IsOk, PayCode and PayType, and ScanCode uses all three.
        /// </summary>
        private PayCodeValidator _payCodeValidator = new PayCodeValidator();

        public ScanPayProcess(PayCommandManager payCommandManager, NavManager navManager,
            IEventAggregator eventAggregator, PayHomeViewModel payHomeViewModel)
        {
            _payCommandManager = payCommandManager;
            _navManager = navManager;
            _eventAggregator = eventAggregator;
            _payHomeViewModel = payHomeViewModel;
        }

        public void ScanCode(string code)
        {
            Global.TryLock();
            _logger.Info("进入支付宝扫码方式 code=" + code);
            //Step 1 验证二维码格式是否合法
            var payCodeModel = _payCodeValidator.ValidatePayCode(code);
            // A code that fails validation goes straight to the failure view as root of the pay
            // popup.
            if (!payCodeModel.IsOk)
            {
                _logger.Info("验证－》 payCode=" + payCodeModel.PayCode + "不是合法的二维码");
                // Released before navigating, since no payment will be pending.
                Global.Unlock();
                const string toView = NavNames.PayMain;
                // The failure view receives IsPrePayFail=true and the message for an unrecognized
                // code.
                var parameter = new NavigationParameters { { "IsPrePayFail", true }, { "PayFailMsg", "付款码识别失败" } };
                // The popup host is opened first with no parameters, so the PayMain region inside
                // it can take the next navigation.
                _navManager.RequestNavigate<PayMainView>(Consts.PayPopup, null);
                _navManager.RequestNavigate<PayFailView>(toView, parameter);
                return;
            }

            //Step 2 检查没有选择商品的情况
            if (!OrderViewModel.Instance.CurrentEntireOrder.OrderItems.Any())
            {
                _logger.Info("当前订单没有商品，无法完成支付");
                Toast.Show("请先点选商品再进行付款", MessageBoxImage.None);
                Global.Unlock();
                return;
            }

            //Step 3 检查当前是否可以扫码支付
            if (!_payCommandManager.CanExecuteScanCmd(MiveDorPaymentMethod.Alipay))
            {
                Global.Unlock();
                return;
            }

            // A failed pre-pay check returns without any message from this method.
            if (!_payCommandManager.PrePayCheck())
            {
                Global.Unlock();
                return;
            }

            //Step 3 扫码成功,准备跳转到当前支付页面
            var option = new NavigationParameters();
            _navManager.RequestNavigate<PayMainView>(Consts.PayPopup, null);
            const string leftToView = NavNames.PayMain;
            var context = new PayContext { ReceivableAmount = _payHomeViewModel.ReceivableMoney };
            option.Add("context", context);

            // Publishes a Commodity message with flag true to the vice screen before payment
            // starts.
            _eventAggregator.GetEvent<ViceScreenMessageEvent>()
                .Publish(new MessageBase(MessageOpType.Commodity, true));

            // The popup title shows a recognition notice while the pending view processes the
            // code.
            _eventAggregator.GetEvent<PayTitleChangedEvent>().Publish("识别中，请稍后");

            var currentContext = new PayContext
            {
                ReceivableAmount = _payHomeViewModel.ReceivableMoney,
                PayCode = code,
                PayType = payCodeModel.PayType
            };
            // IsPay=true and ScanPayContext give the pending view the raw code, the detected
            // PayType and the receivable amount read from PayHomeViewModel at this moment.
            var parameters = new NavigationParameters { { "ScanPayContext", currentContext }, { "IsPay", true } };
            _navManager.RequestNavigate<PayPendingView>(leftToView, parameters);
        }
    }
}
