/*
 * Prism event whose payload is a single bool passed to subscribers.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class MemberMoneyVisEvent : PubSubEvent<bool> { }
}
