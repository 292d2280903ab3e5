/*
 * Prism event that delivers a single int value to subscribers.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class MemberCouponsCountEvent : PubSubEvent<int> { }
}
