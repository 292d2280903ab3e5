using Prism.Events;
using System;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 关闭快速支付事件
    /// </summary>
    public class CloseQuickPayEvent : PubSubEvent<Tuple<bool,decimal>>
    {

    }
}
