using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 出现退出商品事件
    /// </summary>
    public class SelectGoodsViewChangedEvent : PubSubEvent<bool> { }
}
