using System.ComponentModel;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 优惠模式
    /// </summary>
    public enum PromotionMode
    {
        /// <summary>
        /// 未知
        /// </summary>
        None = -1,

        /// <summary>
        /// 直接折扣（捆绑销售：固定金额、固定折扣）
        /// </summary>
        [Description("直接折扣")]
        DirectDiscount = 0,

        /// <summary>
        /// 直接特价（捆绑销售：促销价）
        /// </summary>
        [Description("直接特价")]
        DirectSpecial = 1,

        /// <summary>
        /// 时段折扣（捆绑销售：时段促销）
        /// </summary>
        [Description("时段折扣")]
        TimeDiscount = 2,

        /// <summary>
        /// 偶数特价（按倍数特价）
        /// </summary>
        [Description("偶数特价")]
        EvenSpecial = 3,

        /// <summary>
        /// 买满直减
        /// </summary>
        [Description("买满直减")]
        AmountMetMoneyOff = 4,

        /// <summary>
        /// 加价购
        /// </summary>
        [Description("加价购")]
        AmountMetCheaplyBuy = 5,

        /// <summary>
        /// 件数特价（按件卖）
        /// </summary>
        [Description("件数特价")]
        QuantityMetSpecial = 6,

        /// <summary>
        /// 件数折扣
        /// </summary>
        [Description("件数折扣")]
        QuantityMetDiscount = 7,

        /// <summary>
        /// 买满件数减
        /// </summary>
        [Description("买满件数减")]
        QuantityMetMoneyOff = 8,

        /// <summary>
        /// 买满件数送商品
        /// </summary>
        [Description("买满件数送商品")]
        QuantityMetGift = 9,

        /// <summary>
        /// 打包一口价
        /// </summary>
        [Description("打包一口价")]
        QuantityMetFixedPrice = 10,

        /// <summary>
        /// 会员日
        /// </summary>
        [Description("会员日")]
        MembersDay = 11,

        /// <summary>
        /// 新人首单
        /// </summary>
        [Description("新人首单")]
        NewCommer = 12,

        /// <summary>
        /// 整单折扣（促销选择界面查询整单折扣促销时使用）
        /// </summary>
        [Description("整单折扣")]
        OverallDiscount = 13,

        // Other names the service code (022) uses for the members above.
        Special = DirectSpecial,
        时段特价 = TimeDiscount,

        // Names the service code (022) uses that match no member above; next free values.
        PreferentialActivityRedEnvelope = 14,
        PreferentialActivityCoupon = 15,
        CommodityScopeMarkDown = 16,
        MemberScopeMarkDown = 17,
        BrandScopeMarkDown = 18,
        OrderScopeMarkDown = 19,
        SingleProductOperation = 20,
        BrandScopePledgeScarcing = 21,
        OrderCategoryScopeMarkDown = 22,
        CommodityScopeMarkDownByEndTime = 23,
        FullReduction = 24,
        Allowance = 25,
        Combined = 26,
        MixAndMatch = 27,
        NthItemDiscount = 28,
        SubtotalReduct = 29,
        文本版 = 30,
        超市版 = 31,
        文本版8000 = 32,
        超市版8000 = 33,
    }
}
