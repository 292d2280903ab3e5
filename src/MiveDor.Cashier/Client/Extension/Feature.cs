namespace MiveDor.Cashier.Client.Extension
{
    /// <summary>
    /// 激活检查的操作类型：收款功能激活后还要检查商户接入状态
    /// </summary>
    public static class Feature
    {
        /// <summary>
        /// 微信等移动收款
        /// </summary>
        public const int PaymentWx = 1;

        /// <summary>
        /// 支付宝、微信扫码收款
        /// </summary>
        public const int PaymentAlipayWx = 1;
    }
}
