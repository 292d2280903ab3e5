namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 按分类汇总的销售统计
    /// </summary>
    public class CatorySummaryModel
    {
        /// <summary>
        /// 分类名称
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// 销售数量
        /// </summary>
        public decimal SaleQuantity { get; set; }

        /// <summary>
        /// 退货数量
        /// </summary>
        public decimal RefundQuantity { get; set; }

        /// <summary>
        /// 赠送数量
        /// </summary>
        public decimal GiftQuantity { get; set; }

        /// <summary>
        /// 合计数量
        /// </summary>
        public decimal TotalQuantity { get; set; }

        /// <summary>
        /// 原价金额
        /// </summary>
        public decimal OrigalAmount { get; set; }

        /// <summary>
        /// 销售金额
        /// </summary>
        public decimal SaleAmount { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal DisCountAmount { get; set; }

        /// <summary>
        /// 退货金额
        /// </summary>
        public decimal RefundAmount { get; set; }

        /// <summary>
        /// 合计金额
        /// </summary>
        public decimal TotalAmount { get; set; }
    }
}
