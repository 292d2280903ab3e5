/*
 * Payload-free Prism event that acts only as a signal to subscribers.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class SetCursorToEndEvent : PubSubEvent { }
}
