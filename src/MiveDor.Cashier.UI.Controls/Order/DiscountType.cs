namespace MiveDor.Cashier.UI.Controls.Order
{
    public enum DiscountType
    {
        /// <summary>
        /// None is 0, so an unset DiscountType field reads as None. Activity follows as 5.
        /// </summary>
        None = 0,

        /// <summary>
        /// 折扣金额或折扣比例
        /// </summary>
        DiscountPrice = 1,

        /// <summary>
        /// 会员价
        /// </summary>
        MemberPrice,

        /// <summary>
        /// 指定价
        /// </summary>
        SpecialPrice,

        /// <summary>
        /// 改价
        /// </summary>
        ChangePrice,

        Activity
    }
}
