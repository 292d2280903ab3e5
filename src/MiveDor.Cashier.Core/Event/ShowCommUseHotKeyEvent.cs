/*
 * Prism event without payload; publishing it simply notifies all subscribers.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class ShowCommUseHotKeyEvent: PubSubEvent
    {
    }
}
