/*
 * Prism event without payload; subscribers are notified that it fired.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class FreshWeightPayCloseEvent : PubSubEvent { }
}
