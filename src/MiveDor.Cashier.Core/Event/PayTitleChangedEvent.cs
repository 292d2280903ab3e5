/*
 * Prism event whose payload is a single string passed to subscribers.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class PayTitleChangedEvent: PubSubEvent<string>
    {
    }
}
