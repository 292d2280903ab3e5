namespace MiveDor.Cashier.Client.Mask
{
    /// <summary>
    /// 支付弹框使用的区域名
    /// </summary>
    public static class NavNames
    {
        /// <summary>
        /// 主界面遮罩区域
        /// </summary>
        public const string MaskHost = "MaskHost";

        /// <summary>
        /// 支付主界面内的支付方式区域
        /// </summary>
        public const string PayMain = "PayMain";

        /// <summary>
        /// 生鲜版多种支付右侧区域
        /// </summary>
        public const string FreshWeight_MorePay_Right = "FreshWeight_MorePay_Right";
    }
}
