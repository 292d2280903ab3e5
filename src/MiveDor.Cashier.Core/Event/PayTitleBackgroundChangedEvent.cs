/*
 * Prism event that delivers a single string value to subscribers.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class PayTitleBackgroundChangedEvent:PubSubEvent<string>
    {
    }
}
