namespace MiveDor.Cashier.Model
{
    /// <summary>
    ///     本月销售额统计
    /// </summary>
    public class MouthSaleStaticsModel
    {
        /// <summary>
        ///     时间
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        ///     销售金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        ///     销售数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        ///     销售单价
        /// </summary>
        public decimal Price { get; set; }
    }
}
