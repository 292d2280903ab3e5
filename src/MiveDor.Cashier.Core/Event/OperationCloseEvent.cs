/*
 * Two Prism events: one without payload, the other carrying an int.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class OperationCloseEvent : PubSubEvent { }

    public class SetCouponQuantityEvent:PubSubEvent<int>
    {
    }
}
