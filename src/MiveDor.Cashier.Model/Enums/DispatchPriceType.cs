namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 出库（调拨）价格字段类型
    /// </summary>
    public enum DispatchPriceType
    {
        /// <summary>
        /// 进货价
        /// </summary>
        PurchasePrice,

        /// <summary>
        /// 成本价
        /// </summary>
        CostPrice,

        /// <summary>
        /// 批发价
        /// </summary>
        PostPrice,

        /// <summary>
        /// 零售价
        /// </summary>
        SalePrice
    }
}
