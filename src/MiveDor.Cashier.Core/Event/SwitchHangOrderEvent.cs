using Prism.Events;
using System;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 挂单切换事件
    /// </summary>
    public class SwitchHangOrderEvent : PubSubEvent<Tuple<int, int>>
    {
    }
}
