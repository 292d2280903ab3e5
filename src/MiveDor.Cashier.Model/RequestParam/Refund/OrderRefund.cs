/*
 * Holds a refund result with payment and refund identifiers, fees as strings, and three status
 * fields.
 */
using Newtonsoft.Json;

namespace MiveDor.Cashier.Model.RequestParam.Refund
{
    public class OrderRefund
    {
        public string payType { get; set; }
        public string merchantName { get; set; }
        public string merchantNo { get; set; }
        public string terminalId { get; set; }
        public string terminalTrace { get; set; }
        public string terminalTime { get; set; }
        /// <summary>
        /// totalFee and refundFee are strings, so they must be parsed before they can be compared
        /// or added.
        /// </summary>
        public string totalFee { get; set; }
        public string refundFee { get; set; }
        public string endTime { get; set; }
        public string outTradeNo { get; set; }
        public string channelOrderNo { get; set; }
        public string channelTradeNo { get; set; }

        public string payTrace { get; set; }
        public string payTime { get; set; }

        public string outRefundNo { get; set; }

        public string tradeState { get; set; }

        /// <summary>
        /// JsonProperty maps the camelCase JSON names onto these PascalCase properties; the other
        /// properties already match by spelling.
        /// </summary>
        [JsonProperty("returnMsg")]
        public string ReturnMsg { get; set; }
        [JsonProperty("returnCode")]
        public string ReturnCode { get; set; }

        [JsonProperty("resultCode")]
        public string ResultCode { get; set; }
    }
}
