/*
 * Payload-free Prism event that serves only as a signal to subscribers.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class MemberLoginViewFocusEvent:PubSubEvent
    {
    }
}
