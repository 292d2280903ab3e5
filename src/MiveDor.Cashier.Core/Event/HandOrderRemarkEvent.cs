/*
 * Two distinct Prism events, each carrying its own string payload.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class HandOrderRemarkEvent : PubSubEvent<string> { }

    public class FreshHandOrderRemarkEvent : PubSubEvent<string> { }
}
