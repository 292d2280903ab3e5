/*
 * Closes the payment popup when an order is finished by asking NavManager to close the mask named
 * by Consts.PayPopup. In the SelfWeight business version it also publishes
 * FreshWeightPayCloseEvent through Prism's event aggregator.
 */
using Prism.Events;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Interfaces;

namespace MiveDor.Cashier.Client.Business.Order
{
    public class OrderCompletionManager : IOrderCompletionManager
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly NavManager _navManager;

        public OrderCompletionManager(IEventAggregator eventAggregator, NavManager navManager)
        {
            _eventAggregator = eventAggregator;
            _navManager = navManager;
        }

        public void CloseView()
        {
            _navManager.CloseMask(Consts.PayPopup);
            // Other business versions only close the popup, and no event is sent.
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.SelfWeight)
                _eventAggregator.GetEvent<FreshWeightPayCloseEvent>().Publish();
        }
    }
}
