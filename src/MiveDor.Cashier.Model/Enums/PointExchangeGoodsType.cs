namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 积分兑换商品类型
    /// </summary>
    public enum PointExchangeGoodsType
    {
        /// <summary>
        /// 商品
        /// </summary>
        Product = 0,

        /// <summary>
        /// 卡余额
        /// </summary>
        CardBalance = 1,

        /// <summary>
        /// 优惠券
        /// </summary>
        Coupon = 2
    }
}
