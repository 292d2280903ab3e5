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
        Discount = 1,

        // Other names the service code (022) uses for the members above.
        SpecialPrice = PriceDirect,
        EachPricing = Discount,

        // Names the service code (022) uses that match no member above; next free values.
        None = 2,
    }
}
