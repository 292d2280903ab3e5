namespace MiveDor.Cashier.Model.Statistical
{
    /// <summary>
    /// 收款分布统计的查询条件（/open/receipt/statistics/distributed 的 data）
    /// </summary>
    public class SaleStatisticsReq
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public string StartDate { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndDate { get; set; }
    }
}
