/*
 * Prism event with no payload; publishing it only signals subscribers.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class MemberLogOutEvent:PubSubEvent
    {
    }
}
