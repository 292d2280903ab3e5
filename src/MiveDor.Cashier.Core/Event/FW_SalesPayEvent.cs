/*
 * Two Prism events: one carries a named tuple of OperationType and PaymentOption, the other has no
 * payload.
 */
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class FWMergePayOperationEvent : PubSubEvent<(OperationType OpType, PaymentOption Option)> { }

    public class FWMergePayClearEvent : PubSubEvent { }
}
