namespace MiveDor.Cashier.Client.Mask
{
    /// <summary>
    /// 主界面的工作区域名
    /// </summary>
    public static class NavRegion
    {
        /// <summary>
        /// 主界面工作区（收银、订单、报表、设置等页面）
        /// </summary>
        public const string MainViewRegion = "MainWorkRegion";

        /// <summary>
        /// 支付主界面内的支付方式区域
        /// </summary>
        public const string PayMainRegion = "PayMain";
    }
}
