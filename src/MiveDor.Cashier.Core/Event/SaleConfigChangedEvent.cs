/*
 * Prism event that passes a SaleConfig object to each subscriber.
 */
using Prism.Events;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Core.Event
{
    public class SaleConfigChangedEvent : PubSubEvent<SaleConfig> { }
}
