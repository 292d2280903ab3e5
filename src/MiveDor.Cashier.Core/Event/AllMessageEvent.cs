/*
 * Defines MessageBase, which pairs a MessageOpType with a loose object array, and several Prism
 * events that all carry it, so the channels differ only by event type. Subscribers read Params by
 * position, so the publisher and subscriber of each OpType must agree on the order and types of
 * its arguments.
 */
using Prism.Events;
using MiveDor.Cashier.Model.Enum;

namespace MiveDor.Cashier.Core.Event
{
    public class MessageBase
    {
        public MessageOpType OpType { get; set; }

        public object[] Params { get; set; }

        /// <summary>
        /// Calling with no extra arguments leaves Params as an empty array.
        /// </summary>
        public MessageBase(MessageOpType opType, params object[] parameters)
        {
            OpType = opType;
            Params = parameters;
        }

        private MessageBase() { }
    }

    public class ShellMessageEvent : PubSubEvent<MessageBase> { }

    public class MainMessageEvent : PubSubEvent<MessageBase> { }

    public class CashMessageEvent : PubSubEvent<MessageBase> { }

    public class SettingMessageEvent : PubSubEvent<MessageBase> { }

    public class HideLeftNavMessageEvent : PubSubEvent<MessageBase> { }

    public class MenuMessageEvent : PubSubEvent<MessageBase> { }

    public class ViceScreenMessageEvent : PubSubEvent<MessageBase> { }

    public class SelectedGoodsMessageEvent : PubSubEvent<MessageBase> { }

    public class WeighMessageEvent : PubSubEvent<MessageBase> { }

    public class DeviceActiveEvent : PubSubEvent<MessageBase> { }

    public class LeftMenuEvent : PubSubEvent<MessageBase> { }
}
