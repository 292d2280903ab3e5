namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 销售日报的商品明细统计
    /// </summary>
    public class SaleDailyReportModel
    {
        public string ProductName { get; set; }

        public long SpecId { get; set; }

        public string CategoryName { get; set; }

        public string BrandName { get; set; }

        /// <summary>
        /// 订单来源
        /// </summary>
        public int OrderSource { get; set; }

        /// <summary>
        /// 销售数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal ReceivedAmount { get; set; }

        /// <summary>
        /// 金额占比
        /// </summary>
        public string Percent { get; set; }
    }
}
