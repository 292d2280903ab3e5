/*
 * Payload-free Prism event; publishing it signals every current subscriber.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class PayTypeN7ReloadEvent : PubSubEvent
    {
    }
}
