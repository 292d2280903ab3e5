/*
 * Prism event whose payload is a single PreferentialItem for subscribers.
 */
using Prism.Events;
using MiveDor.Cashier.Model.Home;

namespace MiveDor.Cashier.Core.Event
{
    public class UpdateDistinyEvent : PubSubEvent<PreferentialItem> { }
}
