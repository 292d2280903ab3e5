/*
 * Confirms or cancels recording a school payment as an error order. OnNavigatedTo takes the
 * PayContext passed as "NavPayRequestInfo". Cancel returns to SchoolMainView with "NotPay".
 * Confirm stamps the current order with the context's terminal time and trace, blanks OutTradeNo,
 * adds the order as an error order and publishes SchoolPayErrorOrder.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views.Pay.School;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Model.Content;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.Pay;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels.Pay.School
{
    public class AddSchoolErrorOrderViewModel : MiveDorViewModelBase, INavigationAware
    {
        readonly ErrorOrderService _payVerificationService = new ErrorOrderService();
        private readonly NavManager _navManager;
        private readonly IEventAggregator _eventAggregator;

        private DelegateCommand confirmCancelCmd;
        public ICommand ConfirmCancelCmd
        {
            get { return confirmCancelCmd ?? (confirmCancelCmd = new DelegateCommand(PerformConfirmCancelCmd)); }
        }
        private DelegateCommand cancelCmd;
        public ICommand CancelCmd
        {
            get { return cancelCmd ?? (cancelCmd = new DelegateCommand(PerformCancelCmd)); }
        }
        private PayContext _payContext;

        public AddSchoolErrorOrderViewModel(IEventAggregator eventAggregator, NavManager navManager) : base(null)
        {
            _eventAggregator = eventAggregator;
            _navManager = navManager;
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // A value that is not a PayContext becomes null; confirm then adds the order without
            // changing its terminal fields.
            _payContext = navigationContext.Parameters["NavPayRequestInfo"] as PayContext;
        }

        private void PerformCancelCmd()
        {
            var parameters = new NavigationParameters() { { "NotPay", true } };
            _navManager.RequestNavigate<SchoolMainView>("PayMain", parameters, false);
        }
        /// <summary>
        /// 添加错误单记录
        /// </summary>
        private void PerformConfirmCancelCmd()
        {
            // The order comes from OrderViewModel.Instance's current entire order; its terminal
            // fields are set only when a context was received.
            PosOrder order = OrderViewModel.Instance.CurrentEntireOrder.OrderInfo;
            if (_payContext != null)
            {
                order.TerminalTime = _payContext.TerminalTime;
                order.TerminalTrace = _payContext.TerminalTrace;
                order.OutTradeNo = "";
            }
            OrderViewModel.Instance.AddErrorOrder(order);
            // The event carries no payload, so subscribers must read any order state themselves.
            _eventAggregator.GetEvent<SchoolPayErrorOrder>().Publish();
        }
    }
}
