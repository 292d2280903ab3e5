using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 取消支付
    /// </summary>
    public class CancelPayEvent:PubSubEvent<bool>
    {
    }
}
