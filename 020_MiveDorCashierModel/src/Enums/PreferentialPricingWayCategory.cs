namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    ///优惠计价方式类型
    /// </summary>
    public enum PreferentialPricingWayCategory
    {
        /// <summary>
        /// 价格直接计算
        /// </summary>
        PriceDirect = 0,

        /// <summary>
        /// 折扣计算
        /// </summary>
        Discount = 1
    }
}
