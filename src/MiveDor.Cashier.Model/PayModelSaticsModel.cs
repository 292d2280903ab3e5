namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 按支付方式汇总的收款统计
    /// </summary>
    public class PayModelSaticsModel
    {
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string PmName { get; set; }

        /// <summary>
        /// 支付方式编号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 笔数
        /// </summary>
        public int Count { get; set; }

        public decimal Amount { get; set; }

        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal PaidAmount { get; set; }

        /// <summary>
        /// 金额占比
        /// </summary>
        public string Percent { get; set; }
    }
}
