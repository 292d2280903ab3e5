/*
 * Two independent Prism events, each carrying a bool to its subscribers.
 */
using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    //来自网关 离线开关:1开启 2关闭

    public class OfflineChangeEvent : PubSubEvent<bool> { }

    public class NetStatusChangeEvent : PubSubEvent<bool>
    {

    }
}
