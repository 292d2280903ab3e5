namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 优惠计价设置方式
    /// </summary>
    public enum PreferentialPricingWay
    {
        /// <summary>
        /// 无
        /// </summary>
        None = -1,

        /// <summary>
        /// 特价（特价、折扣价）
        /// </summary>
        Special = 0,

        /// <summary>
        /// 折扣计价
        /// </summary>
        Discount = 1,

        /// <summary>
        /// 摊总
        /// </summary>
        SharedTotal = 2,

        /// <summary>
        /// 摊销
        /// </summary>
        SharedItemTotal = 3
    }
}
