namespace MiveDor.Cashier.Model.Statistical
{
    /// <summary>
    /// 收款分布的一行（显示用，金额为格式化后的文本）
    /// </summary>
    public class DistributionOfReceipts
    {
        /// <summary>
        /// 收款方式，如“扫码支付”“现金支付”“合计”
        /// </summary>
        public string Way { get; set; }

        /// <summary>
        /// 销售金额
        /// </summary>
        public string SalesAmount { get; set; }

        /// <summary>
        /// 会员充值金额
        /// </summary>
        public string MemberRechargeAmount { get; set; }

        /// <summary>
        /// 净收入
        /// </summary>
        public string NetRevenue { get; set; }

        /// <summary>
        /// 退款金额
        /// </summary>
        public string ReturnAmount { get; set; }
    }
}
