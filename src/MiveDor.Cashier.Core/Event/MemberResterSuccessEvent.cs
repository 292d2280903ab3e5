/*
 * Prism event with an untyped object payload; subscribers must cast it.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class MemberResterSuccessEvent: PubSubEvent<object>
    {
    }
}
