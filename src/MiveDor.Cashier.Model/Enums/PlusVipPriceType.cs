namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 商品各级会员价枚举
    /// vipPrice对应DESC第一个会员价，依次类推
    /// </summary>
    public enum PlusVipPriceType
    {
        /// <summary>
        /// -1 不享有优惠
        /// </summary>
        None = -1,

        /// <summary>
        /// 0 一级会员价
        /// </summary>
        VIP = 0,

        /// <summary>
        /// 1 二级会员价
        /// </summary>
        VIP2,

        /// <summary>
        /// 2 三级会员价
        /// </summary>
        VIP3,

        /// <summary>
        /// 3 四级会员价
        /// </summary>
        VIP4,

        /// <summary>
        /// 4 五级会员价
        /// </summary>
        VIP5,
    }
}
