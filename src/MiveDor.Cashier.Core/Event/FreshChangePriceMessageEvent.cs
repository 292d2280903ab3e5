/*
 * Prism event carrying a MessageBase, so subscribers dispatch on OpType and Params.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class FreshChangePriceMessageEvent:PubSubEvent<MessageBase>
    {
    }
}
