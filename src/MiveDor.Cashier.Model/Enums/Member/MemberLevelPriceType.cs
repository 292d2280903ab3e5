namespace MiveDor.Cashier.Model.Enums.Member
{
    /// <summary>
    /// 会员等级价格类型
    /// </summary>
    public enum MemberLevelPriceType
    {
        /// <summary>
        /// These numbers are the same as ProductPriceType: None -1, VIP 2, SalePrice 3, VIP2 to
        /// VIP5 at 5 to 8.
        /// </summary>
        None = -1,
        VipPrice = 2,
        SalePrice = 3,
        VipPrice2 = 5,
        VipPric3 = 6,
        VipPric4 = 7,
        VipPrice5 = 8,

        /// <summary>
        /// Fallback name used when parsing a level's discount mode; same as None.
        /// </summary>
        NullValue = None
    }
}
