/*
 * Prism event whose only payload is a single bool value.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class ConfigLoadedEvent : PubSubEvent<bool> { }

}
