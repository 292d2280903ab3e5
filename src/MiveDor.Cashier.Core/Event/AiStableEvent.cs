/*
 * Prism event without payload, published and handled purely as a signal.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class AiStableEvent : PubSubEvent { }
}
