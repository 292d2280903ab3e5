namespace MiveDor.Cashier.Client.Business
{
    /// <summary>
    /// 移动支付认证查询的支付类型
    /// </summary>
    public static class PaymentTypeEnum
    {
        /// <summary>
        /// 微信
        /// </summary>
        public const string WECHAT = "wx";

        /// <summary>
        /// 支付宝
        /// </summary>
        public const string ALIPAY = "ali";
    }
}
