/*
 * Prism event with no payload; subscribers learn only that it fired.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class AiSNoWeightEvent : PubSubEvent { }
}
