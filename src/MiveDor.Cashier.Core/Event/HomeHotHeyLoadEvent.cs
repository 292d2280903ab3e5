using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 首页主页注册热键
    /// </summary>
    public class HomeHotHeyLoadEvent : PubSubEvent { }
}
