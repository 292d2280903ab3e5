namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 折扣券券模式
    /// </summary>
    public enum CouponMode
    {
        /// <summary>
        /// 现金
        /// </summary>
        Cash = 0,
        /// <summary>
        /// 折扣
        /// </summary>
        Discount = 1,
        /// <summary>
        /// 商品
        /// </summary>
        Product = 2
    }
}
