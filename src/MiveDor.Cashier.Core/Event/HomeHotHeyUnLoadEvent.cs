using Prism.Events;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 首页主页取消注册热键
    /// </summary>
    public class HomeHotHeyUnLoadEvent : PubSubEvent { }
}
