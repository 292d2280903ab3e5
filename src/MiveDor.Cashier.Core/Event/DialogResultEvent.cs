using Prism.Events;
using System;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 正收集准备支付事件
    /// </summary>
    [Obsolete("需要优化")]
    public class DialogResultEvent : PubSubEvent<bool> { }
}
