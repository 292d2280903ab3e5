namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 优惠卷周生周期
    /// </summary>
    public enum CouponUsePeriodicity
    {
        /// <summary>
        /// 不限制
        /// </summary>
        NoLimit =0,
        /// <summary>
        /// 按周限制
        /// </summary>
        Weekly =1,
        /// <summary>
        /// 按月限制
        /// </summary>
        Monthly =2
    }
}
