/*
 * Prism event that carries one decimal value to its subscribers.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class UpdatePayAmountEvent:PubSubEvent<decimal>
    {
    }
}
