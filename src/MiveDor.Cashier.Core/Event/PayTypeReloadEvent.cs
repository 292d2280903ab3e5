/*
 * Prism event with no payload, published purely as a signal.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class PayTypeReloadEvent:PubSubEvent
    {
    }
}
