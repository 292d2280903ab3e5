using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Model.Enums
{
    public enum MallOrderType
    {
        /// <summary>
        /// Sale has no explicit value but still gets 0; the others are set explicitly and match
        /// their Order values.
        /// </summary>
        [EnumMeta(Name = "销售", Order = 0)]
        Sale,

        /// <summary>
        /// 秒杀的活动
        /// </summary>
        [EnumMeta(Name = "秒杀", Order = 1)]
        Seckill=1,

        /// <summary>
        /// 拼团营销的订单
        /// </summary>
        [EnumMeta(Name = "拼团", Order = 2)]
        PinTuan=2,

        /// <summary>
        /// 预售订单类型
        /// </summary>
        [EnumMeta(Name = "预售", Order = 3)]
        Presale = 3,

        /// <summary>
        /// 兑换礼品订单
        /// </summary>
        [EnumMeta(Name = "兑换礼品订单", Order = 4)]
        ExchangePoint=4,
        /// <summary>
        /// 会员卡充值订单
        /// </summary>
        [EnumMeta(Name = "会员卡充值", Order = 5)]
        MemberCard=5,
        /// <summary>
        /// 优惠券订单
        /// </summary>
        [EnumMeta(Name = "优惠券订单", Order = 6)]
        Coupon=6,

        /// <summary>
        /// 积分兑换订单（同 ExchangePoint，小票按积分支付打印）
        /// </summary>
        Integral = ExchangePoint
    }
}
