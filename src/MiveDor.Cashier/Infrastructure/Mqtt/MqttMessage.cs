namespace MiveDor.Cashier.Infrastructure.Mqtt
{
    /// <summary>
    /// 收到的mqtt消息
    /// </summary>
    public class MqttMessage
    {
        /// <summary>
        /// 消息主题
        /// </summary>
        public string Topic { get; set; }

        /// <summary>
        /// 消息内容（json）
        /// </summary>
        public string Content { get; set; }
    }
}
