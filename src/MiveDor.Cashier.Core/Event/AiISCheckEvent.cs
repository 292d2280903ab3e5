/*
 * Declares two Prism events: one carries a bool, the other an AiOperationType value.
 */
using Prism.Events;
using MiveDor.Cashier.Core.Enums;
using MiveDor.Cashier.Model.Sys.Ai;

namespace MiveDor.Cashier.Core.Event
{
    public class AiIsCheckedEvent : PubSubEvent<bool> { }

    public class ExcuteAiEvent : PubSubEvent<AiOperationType> { }

    

}
