using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 订单成功
    /// 完成后
    /// 触发 Ai 将菜移到相应分类中 事件
    /// </summary>
    public class OrderSuccessCompleteTriggerAIEvent : PubSubEvent { }
}
