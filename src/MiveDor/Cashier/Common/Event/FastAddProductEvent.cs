/*
 * Declares Prism pub/sub events that view models publish and subscribe to through the event
 * aggregator, so they can signal each other without holding references. The generic argument is
 * the payload a subscriber receives, and the non-generic events carry no payload.
 */
using Prism.Events;

namespace MiveDor.Cashier.Common.Event
{
    /// <summary>
    /// 地摊配置提交后主页加载触发自动刷新
    /// </summary>
    public class FastAddProductEvent : PubSubEvent<string> { }
    /// <summary>
    /// 主页获取焦点
    /// </summary>
    public class MainGetFocusEvent : PubSubEvent { }
    public class RefreshProductEvent : PubSubEvent { }
    public class GoodGetFocusEvent : PubSubEvent { }
    public class MainSearchEvent : PubSubEvent<bool> { }
    /// <summary>
    /// 侧边栏刷新
    /// </summary>
    public class InventoryListRefresh : PubSubEvent { }
    /// <summary>
    /// 通知下方检查商品库存
    /// </summary>
    public class UpdateWarnCountEvent : PubSubEvent { }
    public class ProductDetailInfoRefreshEvent : PubSubEvent<string> { }
    /// <summary>
    /// 更新盘点找零数
    /// </summary>
    public class UpdataInventoryInfoEvent : PubSubEvent<object> { }
    public class LoginOutEvent : PubSubEvent { }


    /// <summary>
    /// 监听型号载入成功后登陆成功
    /// </summary>
    public class ModelScanBarCodeEvent : PubSubEvent<string> { }

}
