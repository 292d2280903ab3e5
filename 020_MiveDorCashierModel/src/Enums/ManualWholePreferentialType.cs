namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 整单手工优惠类型 废弃
    /// </summary>
    public enum ManualWholePreferentialType
    {
        /// <summary>
        /// None is -1 and 0 is ByPrice, so zeroed data reads as ByPrice.
        /// </summary>
        None = -1,
        ByPrice = 0,
        ByDiscount = 1,
        ByReduce = 2,
        RoundJiao = 3,
        RoundFen = 4,
        Coupon = 5,
        Point = 6,
    }

   
}
