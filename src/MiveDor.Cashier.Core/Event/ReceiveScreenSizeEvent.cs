using Prism.Events;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Core.Event
{
    /// <summary>
    /// 接受 自动获取屏幕比例事件
    /// </summary>
    public class ReceiveScreenSizeEvent : PubSubEvent<ScreenSizeModel> { }
}
