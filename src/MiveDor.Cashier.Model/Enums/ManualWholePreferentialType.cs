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

        // Names the pay screens and DiscountSharing use for the same kinds; each maps onto one
        // of the values above (整单改价 records the new total, so it is ByPrice like 改价).
        WholeAmount = ByPrice,//整单改价
        WholeDiscount = ByDiscount,//整单折扣
        ReduceAmount = ByReduce,//整单减免
        Jiao = RoundJiao,//整单抹零（角）
        Fen = RoundFen,//整单抹零（分）
        MemberPoint = Point,//会员积分
        改价 = ByPrice,
        整单改价 = ByPrice,
        改价优惠 = ByPrice,
        折扣 = ByDiscount,
        折扣优惠 = ByDiscount,
        让价优惠 = ByReduce,
        抹角优惠 = RoundJiao,
        抹分优惠 = RoundFen,
        优惠券 = Coupon,
    }

   
}
