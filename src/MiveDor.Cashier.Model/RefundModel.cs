namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 订单中可退货的商品明细
    /// </summary>
    public class RefundModel
    {
        /// <summary>
        /// 订单明细Id
        /// </summary>
        public long Id { get; set; }

        public string BarCode { get; set; }

        public string ProductName { get; set; }

        public long SpecId { get; set; }

        public string SpecName { get; set; }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string showName { get; set; }

        /// <summary>
        /// 称重方式 1 计重
        /// </summary>
        public int WeightWay { get; set; }

        public string UnitName { get; set; }

        /// <summary>
        /// 购买数量
        /// </summary>
        public decimal Quantity { get; set; }

        public decimal Price { get; set; }

        public decimal SalePrice { get; set; }

        /// <summary>
        /// 单位优惠金额
        /// </summary>
        public decimal DiscountPrice { get; set; }

        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal Receivedamount { get; set; }

        /// <summary>
        /// 剩余可退数量
        /// </summary>
        public decimal RefundQuantity { get; set; }

        /// <summary>
        /// 剩余可退金额
        /// </summary>
        public decimal RefundAmount { get; set; }

        /// <summary>
        /// 已退数量
        /// </summary>
        public decimal RefundedQuantity { get; set; }

        /// <summary>
        /// 已退金额
        /// </summary>
        public decimal RefunedAmount { get; set; }

        /// <summary>
        /// 赠送积分
        /// </summary>
        public decimal AddPoint { get; set; }

        /// <summary>
        /// 已退积分
        /// </summary>
        public decimal RefundPoint { get; set; }

        /// <summary>
        /// 显示数量（计重商品换算为订单的称重单位）
        /// </summary>
        public decimal ShowQuantity { get; set; }

        /// <summary>
        /// 显示的称重单位，非计重商品为空
        /// </summary>
        public string ShowWeightUnitName { get; set; }
    }
}
