namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 商品各级价格枚举
    /// </summary>
    public enum ProductPriceType
    {
        /// <summary>
        /// 不享有优惠
        /// </summary>
        None = -1,

        /// <summary>
        /// 一级会员价
        /// </summary>
        VIP = 2,

        /// <summary>
        /// 市场价
        /// </summary>
        SalePrice = 3,

        /// <summary>
        /// 二级会员价
        /// </summary>
        VIP2 = 5,

        /// <summary>
        /// 三级会员价
        /// </summary>
        VIP3 = 6,

        /// <summary>
        /// 四级会员价
        /// </summary>
        VIP4 = 7,

        /// <summary>
        /// 五级会员价
        /// </summary>
        VIP5 = 8
    }
}
