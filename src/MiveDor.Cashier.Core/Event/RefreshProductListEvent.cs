using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 刷新商品分类事件
    /// </summary>
    public class RefreshProductListEvent : PubSubEvent<object> {}
}
