using Prism.Events;

namespace MiveDor.Cashier.Infrastructure.Message
{
    /// <summary>
    /// 公共消息
    /// </summary>
    public class CommonMessage
    {
        /// <summary>
        /// 拖拽完成事件
        /// </summary>
        public class DragDropCompleteEvent : PubSubEvent
        {

        }
    }
}
