/*
 * Backs the dialog shown when a scan payment gets no answer. The user can close it, or record the
 * order as an error order using the trace, time and trade number passed as NavPayRequestInfo.
 * While the dialog is shown PayCloseVisChangedEvent carries false, and it carries true again once
 * the dialog is left.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views.Pay.Scan;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model.RequestParam.Pay;
using System.Windows;
using System.Windows.Input;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Http.Request;

namespace MiveDor.Cashier.Client.ViewModels.Pay.Scan
{
    public class PayUnanswerViewModel : MiveDorViewModelBase, INavigationAware
    {
        #region 构造函数

        public PayUnanswerViewModel(NavManager navManager,
            IEventAggregator eventAggregator)
        {
            _navManager = navManager;
            _eventAggregator = eventAggregator;
        }

        #endregion

        #region 私有变量

        private readonly NavManager _navManager;
        private RequestQueryPay _requestInfo;
        private readonly IEventAggregator _eventAggregator;

        #endregion

        #region 命令

        private DelegateCommand confirmCmd;
        public ICommand ConfirmCmd =>
            confirmCmd ?? (confirmCmd = new DelegateCommand(PerformConfirmCmd));

        /// <summary>
        /// ConfirmCmd and UnPaidCmd both only close the mask, leaving the order and payment as they
        /// are.
        /// </summary>
        private void PerformConfirmCmd()
        {
            _navManager.CloseMask("MaskHost");
        }

        private DelegateCommand abnormalOrderCmd;
        public ICommand AbnormalOrderCmd =>
            abnormalOrderCmd ?? (abnormalOrderCmd = new DelegateCommand(PerformAbnormalOrderCmd));

        /// <summary>
        /// Follows the same steps as confirming in AddErrorOrderViewModel. Request details
        /// overwrite the order's terminal fields when present, the order is added as an error
        /// order, CancelPayEvent carries true, and the mask closes.
        /// </summary>
        private void PerformAbnormalOrderCmd()
        {
            var orderInfo = OrderViewModel.Instance.CurrentEntireOrder.OrderInfo;
            if (_requestInfo != null)
            {
                orderInfo.TerminalTime = _requestInfo.terminal_time;
                orderInfo.TerminalTrace = _requestInfo.terminal_trace;
                orderInfo.OutTradeNo = _requestInfo.out_trade_no;
            }
            OrderViewModel.Instance.AddErrorOrder(orderInfo);
            _eventAggregator.GetEvent<CancelPayEvent>().Publish(true);
            _navManager.CloseMask("MaskHost");
        }

        private DelegateCommand unPaidCmd;
        public ICommand UnPaidCmd =>
            unPaidCmd ?? (unPaidCmd = new DelegateCommand(PerformUnPaidCmd));

        private void PerformUnPaidCmd()
        {
            _navManager.CloseMask("MaskHost");
        }

        #endregion

        #region INavigationAware

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Restores the value that OnNavigatedTo published as false.
            _eventAggregator.GetEvent<PayCloseVisChangedEvent>().Publish(true);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _eventAggregator.GetEvent<PayCloseVisChangedEvent>().Publish(false);
            // A missing or differently typed parameter leaves _requestInfo null, and the error
            // order then keeps its existing terminal fields.
            _requestInfo = navigationContext.Parameters["NavPayRequestInfo"] as RequestQueryPay;
        }

        #endregion
    }
}
