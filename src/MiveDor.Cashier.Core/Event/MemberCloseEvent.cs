using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 会员关闭
    /// </summary>
    public class MemberCloseEvent:PubSubEvent
    {
    }
}
