/*
 * Backs a confirm dialog shown in the mask host during a scan payment. The dialog either records
 * the current order as an error order or returns to the pending payment view. The request details
 * arrive as the NavPayRequestInfo navigation parameter in OnNavigatedTo. They are read only when
 * confirming, so they stamp the order only if navigation supplied a RequestQueryPay.
 */
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views.Pay.Scan;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service.Pay;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Scan
{
    public class AddErrorOrderViewModel : MiveDorViewModelBase, INavigationAware
    {

        #region 构造函数

        public AddErrorOrderViewModel(IEventAggregator eventAggregator, NavManager navManager)
        {
            _eventAggregator = eventAggregator;
            _navManager = navManager;
        }

        #endregion


        #region 私有变量

        private readonly ErrorOrderService _payVerificationService =
            new ErrorOrderService();

        private readonly IEventAggregator _eventAggregator;
        private readonly NavManager _navManager;
        private DelegateCommand confirmCancelCmd;
        private DelegateCommand cancelCmd;
        private RequestQueryPay _requestInfo;

        #endregion


        public ICommand ConfirmCancelCmd =>
            confirmCancelCmd ?? (confirmCancelCmd = new DelegateCommand(PerformConfirmCancelCmd));

        public ICommand CancelCmd => cancelCmd ?? (cancelCmd = new DelegateCommand(PerformCancelCmd));


        #region INavigationAware

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _requestInfo = navigationContext.Parameters["NavPayRequestInfo"] as RequestQueryPay;
        }

        #endregion

        #region

        /// <summary>
        /// Returns the PayMain region to PayPendingView with IsPay set to false, leaving the mask
        /// open and the order untouched.
        /// </summary>
        private void PerformCancelCmd()
        {
            NavigationParameters navParam = new NavigationParameters();
            navParam.Add("IsPay", false);

            _navManager.RequestNavigate<PayPendingView>("PayMain", navParam);
        }

        private void PerformConfirmCancelCmd()
        {
            PosOrder orderInfo = OrderViewModel.Instance.CurrentEntireOrder.OrderInfo;

            // When no RequestQueryPay was passed, the order is added with whatever terminal time,
            // trace and trade number it already carries.
            if (!(_requestInfo is null))
            {
                orderInfo.TerminalTime = _requestInfo.terminal_time;
                orderInfo.TerminalTrace = _requestInfo.terminal_trace;
                orderInfo.OutTradeNo = _requestInfo.out_trade_no;
            }

            OrderViewModel.Instance.AddErrorOrder(orderInfo);

            // Listeners of CancelPayEvent receive true here, while the plain cancel path in
            // PayIsCancelViewModel publishes false; the mask closes only after the event is
            // published.
            _eventAggregator.GetEvent<CancelPayEvent>().Publish(true);
            _navManager.CloseMask("MaskHost");

        }

        #endregion
    }
}
