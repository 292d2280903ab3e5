using System.ComponentModel;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 交易单类型
    /// </summary>
    public enum TradeOrderType
    {
        /// <summary>
        /// None (-1) carries no Description. Sale is 0, and the rest are implicit from Recharge 1
        /// up to MemberPay 7.
        /// </summary>
        None = -1,

        /// <summary>
        /// 销售商品
        /// </summary>
        [Description("销售商品")]
        Sale = 0,

        /// <summary>
        /// 会员充值
        /// </summary>
        [Description("会员充值")]
        Recharge,

        /// <summary>
        /// 购买次卡
        /// </summary>
        [Description("购买次卡")]
        BuyTimesLimitCard,

        /// <summary>
        /// 购买券包
        /// </summary>
        [Description("购买券包")]
        BuyCouponPackage,

        /// <summary>
        /// 积分兑换
        /// </summary>
        [Description("积分兑换")]
        PointExchange,

        /// <summary>
        /// 购买PLUS会员
        /// </summary>
        [Description("购买PLUS会员")]
        BuyPlusPurchase,

        /// <summary>
        /// 购买礼品卡
        /// </summary>
        [Description("购买礼品卡")]
        BuyGiftCard,

        /// <summary>
        /// 会员支付
        /// </summary>
        [Description("会员支付")]
        MemberPay,

        // Business types the pay-verification handlers and the pay screens name; they have no
        // handler or order-number code of their own among the ones above.

        /// <summary>
        /// 赊账
        /// </summary>
        [Description("赊账")]
        Debt,

        /// <summary>
        /// 提货
        /// </summary>
        [Description("提货")]
        PickUp,

        /// <summary>
        /// 核销
        /// </summary>
        [Description("核销")]
        Writeoff,

        /// <summary>
        /// 补货
        /// </summary>
        [Description("补货")]
        Replenishment,

        /// <summary>
        /// 其他
        /// </summary>
        [Description("其他")]
        Other,

        /// <summary>
        /// 分期
        /// </summary>
        [Description("分期")]
        installments,

        /// <summary>
        /// 预授权查询
        /// </summary>
        [Description("预授权查询")]
        预授权查询,

        /// <summary>
        /// 实扫（N7 扫码待收款）
        /// </summary>
        [Description("实扫")]
        实扫,

        // Other names for the sale and once-card types above.
        Normal = Sale,
        Order = Sale,
        SaleOrder = Sale,
        OnceCard = BuyTimesLimitCard,

        // Other names the service code (022) uses for the members above.
        All = None,
        COUPON_PACKAGE_ORDER = BuyCouponPackage,
        RetailOrder = Sale,
        SaleSale = Sale,
    }
}
