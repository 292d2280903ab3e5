namespace MiveDor.Cashier.Pages.PriceTag.SchemePrint
{
    /// <summary>
    /// 打标方案类型
    /// </summary>
    public enum PriceTagSchemeType
    {
        /// <summary>
        /// 多价等级调价
        /// </summary>
        PriceAdjusting = 0,

        /// <summary>
        /// 商品特价
        /// </summary>
        SpecialPrice = 1,

        /// <summary>
        /// 采购收货
        /// </summary>
        Purchase = 2,

        /// <summary>
        /// 新品上架
        /// </summary>
        NewArrival = 3,

        /// <summary>
        /// 标签打印订单
        /// </summary>
        LabelPrintOrder = 4
    }
}
