using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 增加非PLU码商品
    /// </summary>
    public class AddNoBarCodeProductEvent : PubSubEvent<object> { }
}
