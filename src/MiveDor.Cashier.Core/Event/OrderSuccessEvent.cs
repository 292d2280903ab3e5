using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 下单成功事件
    /// </summary>
    public class OrderSuccessEvent : PubSubEvent { }
}
