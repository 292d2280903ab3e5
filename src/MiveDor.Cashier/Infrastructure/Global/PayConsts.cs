namespace MiveDor.Cashier.Infrastructure.Global
{
    /// <summary>
    /// 支付方式到中文名称的映射
    /// </summary>
    public class PayConsts
    {
        /// <summary>
        /// 组合支付
        /// </summary>
        public const string MergePayment = "组合支付";

        /// <summary>
        /// 扫码支付
        /// </summary>
        public const string ScanPayment = "扫码支付";

        /// <summary>
        /// 现金支付
        /// </summary>
        public const string CashPayment = "现金支付";

        /// <summary>
        /// 会员余额支付
        /// </summary>
        public const string MemberPayment = "会员余额支付";

        /// <summary>
        /// 离线码支付
        /// </summary>
        public const string OfflineCodePayment = "离线码支付";

        /// <summary>
        /// 快速收银
        /// </summary>
        public const string QuickPayment = "快速收银";

        /// <summary>
        /// 校园通支付
        /// </summary>
        public const string SchoolPayment = "示例校园通";

        /// <summary>
        /// 微信支付
        /// </summary>
        public const string WXPayAuth = "wx";

        /// <summary>
        /// 支付宝支付
        /// </summary>
        public const string ALIPayAuth = "ali";


        /// <summary>
        /// 碰一碰支付
        /// </summary>
        public const string N7Payment = "碰一碰";
    }
}
