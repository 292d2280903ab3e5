namespace MiveDor.Cashier.Model.Enums.Member
{
    /// <summary>
    /// 优惠券渠道
    /// </summary>
    public enum CouponChannel
    {
        /// <summary>
        /// 系统内
        /// </summary>
        Intrasystem = 0,

        /// <summary>
        /// 抖音
        /// </summary>
        DouYin = 1
    }
}
