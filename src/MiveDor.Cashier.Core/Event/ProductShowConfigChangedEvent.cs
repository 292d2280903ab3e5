/*
 * Prism event whose payload is a ProductShowInfo object for subscribers.
 */
using Prism.Events;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Core.Event
{
    public class ProductShowConfigChangedEvent : PubSubEvent<ProductShowInfo> { }
}
