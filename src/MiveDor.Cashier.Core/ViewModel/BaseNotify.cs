/*
 * Base view model that keeps the region manager and event aggregator it is constructed with, plus
 * a list where subclasses store Prism subscription tokens.
 */
using Prism.Events;
using Prism.Regions;
using System.Collections.Generic;

namespace MiveDor.Cashier.Core.ViewModel
{
    public class BaseNotify : BaseNotificationObject
    {
        public readonly IRegionManager _regionManager;
        public readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Subclasses add tokens here, as BaseViewModel does, so those subscriptions can later be
        /// removed with Unsubscribe.
        /// </summary>
        public List<SubscriptionToken> SubscriptionTokens = new List<SubscriptionToken>();

        public BaseNotify(IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
        }
    }
}
