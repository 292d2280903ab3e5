namespace MiveDor.Cashier.Service.Hub.PayProvider.Channel.MiveDor
{
    /// <summary>
    /// Property names match the setting keys read by ResolveConfig.
    /// </summary>
    public class MiveDorPayConfig
    {
        /// <summary>
        /// 商户号
        /// </summary>
        public string merchant_no { get; set; }
        /// <summary>
        /// 终端号
        /// </summary>
        public string terminal_id { get; set; }
        /// <summary>
        /// 签名因子
        /// </summary>
        public string token { get; set; }
        /// <summary>
        /// 扫呗支付接口地址
        /// </summary>
        public string api_url { get; set; }

    }
}
