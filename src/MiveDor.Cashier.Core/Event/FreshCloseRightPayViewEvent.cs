using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 关闭结账页面右侧的支付视图
    /// </summary>
    public class FreshCloseRightPayViewEvent : PubSubEvent { }
}
