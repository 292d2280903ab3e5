/*
 * Prism event carrying an IBaseModel; BaseViewModel subscribes and handles ModelData payloads.
 */
using MiveDor.Cashier.Core.Interface;
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    public class SendMessageEvent : PubSubEvent<IBaseModel> { }
}
