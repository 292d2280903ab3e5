namespace MiveDor.Cashier.Model.Sys.MqttPayload
{
    /// <summary>
    /// 增量下载的MQTT通知
    /// </summary>
    public class MqttIncrementalDownModel
    {
        /// <summary>
        /// 下载类型（EnumDownType的数值）
        /// </summary>
        public string type { get; set; }
    }
}
