using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 添加称量商品界面关闭
    /// </summary>
    public class AddScaleViewCloseEvent:PubSubEvent
    {
    }
}
