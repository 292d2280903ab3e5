using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 支付正等待
    /// </summary>
    public class PayingCloseEvent:PubSubEvent
    {
    }
}
