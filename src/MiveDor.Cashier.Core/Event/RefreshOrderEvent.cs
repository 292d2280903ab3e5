using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 刷新挂单
    /// </summary>
    public class RefreshOrderEvent: PubSubEvent
    {

    }
}
