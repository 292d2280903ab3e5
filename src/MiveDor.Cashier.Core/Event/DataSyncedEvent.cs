/*
 * Prism event that delivers one EnumDownType value to its subscribers.
 */
using Prism.Events;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Core.Event
{
    public class DataSyncedEvent : PubSubEvent<EnumDownType> { }
}
