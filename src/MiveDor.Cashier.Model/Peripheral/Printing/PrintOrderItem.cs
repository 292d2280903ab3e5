namespace MiveDor.Cashier.Model.Peripheral.Printing
{
    /// <summary>
    /// 订单明细
    /// </summary>
    public class PrintOrderItem
    {
        /// <summary>
        /// 品名
        /// </summary>
        public string PName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public string Quantity { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public string Price { get; set; }

        /// <summary>
        /// 总价
        /// </summary>
        public string Amount { get; set; }

        /// <summary>
        /// 类别符号
        /// </summary>
        public string PmSign { get; set; }
    }
}
