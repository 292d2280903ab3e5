namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 销售汇总：实收金额、订单数、客单价
    /// </summary>
    public class SaleStaticsModel
    {
        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal ReceivedAmount { get; set; }

        /// <summary>
        /// 订单数
        /// </summary>
        public int TotalQuantity { get; set; }

        /// <summary>
        /// 客单价
        /// </summary>
        public decimal Price { get; set; }
    }
}
