namespace MiveDor.Cashier.Model.Statistical
{
    /// <summary>
    /// 门店销售统计查询条件
    /// </summary>
    public class SaleInfo
    {
        /// <summary>
        /// 门店id
        /// </summary>
        public long StoreId { get; set; }

        /// <summary>
        /// 统计日期
        /// </summary>
        public string CurrentDate { get; set; }

        /// <summary>
        /// 统计周期：day、week、month
        /// </summary>
        public string ReportType { get; set; }

        /// <summary>
        /// 统计维度：category 按分类，product 按商品
        /// </summary>
        public string SalesType { get; set; }
    }
}
