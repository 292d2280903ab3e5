using Newtonsoft.Json;

namespace MiveDor.Cashier.Model.RequestParam.Pay
{
    /// <summary>
    /// 支付（查询）响应。return_code为"01"表示请求成功；result_code为"01"支付成功，"02"支付失败，"03"支付中。
    /// </summary>
    public class ResponsePay
    {
        /// <summary>
        /// 响应码
        /// </summary>
        [JsonProperty("return_code")]
        public string ReturnCode { get; set; }

        /// <summary>
        /// 响应信息
        /// </summary>
        [JsonProperty("return_msg")]
        public string ReturnMsg { get; set; }

        /// <summary>
        /// 业务结果
        /// </summary>
        [JsonProperty("result_code")]
        public string ResultCode { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public string pay_type { get; set; }

        /// <summary>
        /// 商户号
        /// </summary>
        public string merchant_no { get; set; }

        /// <summary>
        /// 终端流水号
        /// </summary>
        public string terminal_trace { get; set; }

        /// <summary>
        /// 终端交易时间
        /// </summary>
        public string terminal_time { get; set; }

        /// <summary>
        /// 支付金额（分）
        /// </summary>
        public string total_fee { get; set; }

        /// <summary>
        /// 实收金额（分）
        /// </summary>
        public string receipt_fee { get; set; }

        /// <summary>
        /// 交易系统的订单号
        /// </summary>
        public string out_trade_no { get; set; }

        /// <summary>
        /// 交易系统的支付流水号
        /// </summary>
        public string pay_trace { get; set; }

        /// <summary>
        /// 支付完成时间
        /// </summary>
        public string pay_time { get; set; }

        /// <summary>
        /// 渠道交易号
        /// </summary>
        public string channel_trade_no { get; set; }

        /// <summary>
        /// 渠道订单号
        /// </summary>
        public string channel_order_no { get; set; }

        /// <summary>
        /// 是否离线订单（离线码手动加入）
        /// </summary>
        public bool IsOfflineOrder { get; set; }
    }
}
