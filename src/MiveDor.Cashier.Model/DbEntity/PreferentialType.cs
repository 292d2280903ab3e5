/*
 * Discount and promotion kinds, with None at -1. Members from DirectDiscount to
 * QuantityMetFixedPrice take 0 to 19 by position, and every member from NewRegister on has an
 * explicit number up to 43. Description attributes carry captions. Later blocks are alias names
 * equal to earlier members, so they add no values.
 */
using System.ComponentModel;

namespace MiveDor.Cashier.Model.DbEntity
{
    public enum PreferentialType
    {
        None = -1,

        /// <summary>
        /// Because None is explicitly -1, DirectDiscount takes 0. The implicit run ends at
        /// QuantityMetFixedPrice with 19, which NewRegister = 20 continues without a gap.
        /// </summary>
        [Description("直接折扣")]
        DirectDiscount,
        [Description("直接特价")]
        DirectSpecial,
        [Description("时段折扣促销")]
        TimeDiscount,
        [Description("偶数特价")]
        EvenSpecial,
        [Description("买满直减")]
        AmountMetMoneyOff,
        [Description("加购价")]
        AmountMetCheaplyBuy,
        [Description("会员价")]
        Member,
        [Description("单品折扣")]
        ManualDiscount,
        [Description("单品改价")]
        ManualAdjustPrice,
        [Description("赠送")]
        ManualGive,
        [Description("整单折扣")]
        WholeDiscount,
        [Description("整单改价")]
        WholeBargain,
        [Description("新人首单")]
        NewComerFirst,
        [Description("单品改小计")]
        ManualChangeSubtotal,
        [Description("PLUS会员价")]
        PlusPrice,
        [Description("件数特价")]
        QuantityMetSpecial,
        [Description("件数折扣")]
        QuantityMetDiscount,
        [Description("买满件数减")]
        QuantityMetMoneyOff,
        [Description("买满件数送商品")]
        QuantityMetGift,
        [Description("打包一口价")]
        QuantityMetFixedPrice,

        /// <summary>
        /// NewRegister through ManagerRecommend, 20 to 29, carry no Description attribute, unlike
        /// the members around them.
        /// </summary>
        NewRegister = 20,    //新注册
        BirthdayMarket = 21,    //生日营销
        MemberAccuratMarket = 22,     //会员精准营销
        Seckill = 23,    //秒杀
        Collage = 24,    //拼团
        NewCustomer = 25,    //新客
        ProductPreSale = 26,    //商品预售
        NewProduct = 27,    //新品上市
        HotSale = 28,    //热销商品推荐
        ManagerRecommend = 29,    //店长推荐

        [Description("PLUS会员特价")]
        PlusSpecialPrice =30, //PLUS会员特价

        [Description("PLUS会员赠送")]
        PlusMemberGive = 31,//PLUS会员会员赠送

        [Description("会员日")]
        MembersDay = 32,
        [Description("整单减免")]
        WholeReduction = 33,
        [Description("整单抹角")]
        RoundJiao = 34,
        [Description("整单抹分")]
        RoundFen = 35,
        [Description("优惠券")]
        Coupon = 36,
        [Description("积分")]
        Point = 37,
        [Description("会员卡支付优惠")]
        CardPayDiscount = 38,
        [Description("抖音核销")]
        抖音核销 = 39,

        // Names the pay screens use for the order-level discounts above (no Description of
        // their own; GetDescription reads the first member's).
        整单改价 = WholeBargain,
        /// <summary>
        /// 整单改价 and ChangePriceDiscount both equal WholeBargain, 11, so a switch cannot use both as
        /// case labels.
        /// </summary>
        整单减免 = WholeReduction,
        整单折扣 = WholeDiscount,
        ChangePriceDiscount = WholeBargain,
        OrderReduceDiscount = WholeReduction,
        OrderRebateDiscount = WholeDiscount,
        ErasionJiaoDiscount = RoundJiao,
        ErasionFenDiscount = RoundFen,
        CouponDiscount = Coupon,

        // Other names the service code (022) uses for the members above.
        MakePresentable = ManualGive,
        IntegralChange = ManualChangeSubtotal,
        IsMember30Month = PlusSpecialPrice,
        ReduceAmount = WholeReduction,
        WholeRoundingCorner = RoundJiao,
        MallFrist = RoundFen,
        CouponSettlementOff = Coupon,
        WholeIntegralChange = Point,
        /// <summary>
        /// Invalid equals None, so it is -1 as well, not a new number.
        /// </summary>
        Invalid = None,
        ManualCurrentPriceAdjust = ManualAdjustPrice,
        ManualWholeDiscount = WholeDiscount,
        ManualItemDiscount = ManualDiscount,
        /// <summary>
        /// ManualWholeDiscount, ManualOrderDiscount, FullDiscount and 合计打折优惠 all equal
        /// WholeDiscount, 10.
        /// </summary>
        ManualOrderDiscount = WholeDiscount,
        ManualWholePrice = WholeBargain,
        FullDiscount = WholeDiscount,
        PriceChangeDiscount = ManualAdjustPrice,
        UpdateDiscount = ManualDiscount,
        CombinationDiscount = WholeBargain,
        VipPriceDiscount = Member,
        合计打折优惠 = WholeDiscount,
        定额减免 = Coupon,

        // Names the service code (022) uses that match no member above; next free values.
        ManualPlus = 40,
        /// <summary>
        /// ManualPlus is 40, one past 抖音核销 at 39.
        /// </summary>
        ManualWipeOff = 41,
        SpecialItemDiscount = 42,
        /// <summary>
        /// 合计折扣优惠 is 43 and differs from 合计打折优惠, which is WholeDiscount, 10.
        /// </summary>
        合计折扣优惠 = 43,
    }
}
