namespace MiveDor.Cashier.Model.Statistical
{
    /// <summary>
    /// 营业概况，来自 /api/steward/doBusiness
    /// </summary>
    public class StewardStatisticsRespVo
    {
        /// <summary>
        /// 营业收入
        /// </summary>
        public StewardOperatingIncome OperatingIncome { get; set; }
    }

    /// <summary>
    /// 营业收入汇总
    /// </summary>
    public class StewardOperatingIncome
    {
        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal ReceivedAmount { get; set; }

        /// <summary>
        /// 销售笔数
        /// </summary>
        public int SalesNumber { get; set; }

        /// <summary>
        /// 退款金额
        /// </summary>
        public decimal RefundAmount { get; set; }

        /// <summary>
        /// 退货笔数
        /// </summary>
        public int ReturnNumber { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// 会员充值金额
        /// </summary>
        public decimal RechargeAmount { get; set; }
    }
}
