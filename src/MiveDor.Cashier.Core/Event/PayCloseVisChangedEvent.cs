/*
 * Prism event whose payload is a single bool value for subscribers.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class PayCloseVisChangedEvent:PubSubEvent<bool>
    {
    }
}
