namespace MiveDor.Cashier.Model.Pay
{
    /// <summary>
    /// Terminal parameters carried by HaimaPayResult as its TerminalInfo.
    /// </summary>
    public class HaimaTerminalParaResult
    {
        /// <summary>
        /// 商户号
        /// </summary>
        public string MerchantNo { get; set; }
        /// <summary>
        /// 终端号
        /// </summary>
        public string TerminalNo { get; set; }
        
        
        /// <summary>
        /// 商户设置的学校代码
        /// </summary>
        public string SchoolCode { get; set; }
    }
}
