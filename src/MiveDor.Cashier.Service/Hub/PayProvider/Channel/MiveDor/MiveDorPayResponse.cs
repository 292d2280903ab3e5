namespace MiveDor.Cashier.Service.Hub.PayProvider.Channel.MiveDor
{
    /// <summary>
    /// Only return_code and return_msg are read from this type; the other fields are read from the
    /// raw JSON instead.
    /// </summary>
    public class MiveDorPayResponse
    {
        /// <summary>
        /// 通信状态
        /// </summary>
        public string return_code { get; set; }
        /// <summary>
        /// 返回信息
        /// </summary>
        public string return_msg { get; set; }
        /// <summary>
        /// 签名
        /// </summary>
        public string key_sign { get; set; }
        /// <summary>
        /// 结果码
        /// </summary>
        public string result_code { get; set; }
        /// <summary>
        /// 订单类型
        /// </summary>
        public string pay_type { get; set; }
        /// <summary>
        /// 平台订单号
        /// </summary>
        public string out_trade_no { get; set; }

        /// <summary>
        /// 渠道小票流水
        /// </summary>
        public string channel_trade_no { get; set; }
        /// <summary>
        /// 渠道订单号
        /// </summary>
        public string channel_order_no { get; set; }
        /// <summary>
        /// 实际支付金额
        /// </summary>
        public string buyer_pay_fee { get; set; }
        /// <summary>
        /// 交易状态
        /// </summary>
        public string trade_state { get; set; }
    }
}
