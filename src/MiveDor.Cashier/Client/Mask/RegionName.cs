namespace MiveDor.Cashier.Client.Mask
{
    /// <summary>
    /// 生鲜版使用的区域名
    /// </summary>
    public static class RegionName
    {
        /// <summary>
        /// 主界面遮罩区域
        /// </summary>
        public const string MaskHost = "MaskHost";

        /// <summary>
        /// 生鲜版多种支付右侧区域
        /// </summary>
        public const string FreshWeight_MorePay_Right = "FreshWeight_MorePay_Right";
    }
}
