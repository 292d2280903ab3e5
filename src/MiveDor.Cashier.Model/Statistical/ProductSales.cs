namespace MiveDor.Cashier.Model.Statistical
{
    /// <summary>
    /// 商品（或分类）销售排行的一行，来自 /api/steward/product/sales
    /// </summary>
    public class ProductSales
    {
        /// <summary>
        /// 分类名称（按分类统计时）
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// 商品名称（按商品统计时）
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal PaidAmount { get; set; }

        /// <summary>
        /// 销售数量
        /// </summary>
        public decimal SalesQuantity { get; set; }

        /// <summary>
        /// 销售额占比，小数形式（0.1234 即 12.34%）
        /// </summary>
        public decimal? SalesPercentage { get; set; }
    }
}
