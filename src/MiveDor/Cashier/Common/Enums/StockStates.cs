using System;
using System.ComponentModel.DataAnnotations;

namespace MiveDor.Cashier.Common.Enums
{
    /// <summary>
    /// 系统单据类型，仅限后台生成票据类型支持
    /// </summary>
    public enum SysOrderType
    {
        /// <summary>
        /// 销售
        /// </summary>
        Sale,
        /// <summary>
        /// 销售退货
        /// </summary>
        Return,
        /// <summary>
        /// 充值
        /// </summary>
        Recharge,
        /// <summary>
        /// 普通流水
        /// </summary>
        Normal,
        /// <summary>
        /// 收银支付流水
        /// </summary>
        CashierPayNo,
        /// <summary>
        /// 支付订单
        /// </summary>
        支付订单,

        // Other names the service code (022) uses for the members above.
        Refund = Return,
        RefundOrder = Return,
        ReturnGoodsOrder = Return,
    }

    /// <summary>
    /// All is -1 with Order -1, so as a filter choice it sorts first and never collides with Sale
    /// (0) or Return (1).
    /// </summary>
    public enum SaleOrderType
    {
        [EnumMeta(Name = "全部", Order = -1)]
        All = -1,
        [EnumMeta(Name = "销售", Order = 0)]
        Sale = 0,
        [EnumMeta(Name = "退货", Order = 1)]
        Return = 1,
        /// <summary>
        /// 结算订单
        /// </summary>
        AfterSettle = 2,
        // 其它写法，与上面同值
        Normal = Sale,
        Refund = Return,

        // Other names the service code (022) uses for the members above.
        Common = Sale,
        Order = Sale,
        ReturnGoodsOrder = Return,
        TypeRefund = Return,
    }

    /// <summary>
    /// This enum shares 0 and 1 with SaleOrderType, so casting between them keeps Sale and Return.
    /// Exception (2) has no counterpart there.
    /// </summary>
    public enum MiveDorSaleOrderType
    {
        [EnumMeta(Name = "全部", Order = -1)]
        All = -1,
        [EnumMeta(Name = "销售", Order = 0)]
        Sale = 0,
        [EnumMeta(Name = "退货", Order = 1)]
        Return = 1,
        [EnumMeta(Name = "异常订单", Order = 2)]
        Exception = 2,
        /// <summary>
        /// 库存增加
        /// </summary>
        Income = 3,
        /// <summary>
        /// 库存减少
        /// </summary>
        Expend = 4
    }

    public enum OrderReceiveType
    {
        [EnumMeta(Name = "全部", Order = -1)]
        All = -1,
        [EnumMeta(Name = "配送到家", Order = 0)]
        Delivery = 0,
        [EnumMeta(Name = "到店自提", Order = 1)]
        SelfTaken = 1,
        [EnumMeta(Name = "快递配送", Order = 2)]
        Express = 2,

        // Names the service code (022) uses that match no member above; next free values.
        office = 3,
    }

    /// <summary>
    /// OrderSource also uses -1 for All; real sources start at 0.
    /// </summary>
    public enum OrderSource
    {
        [EnumMeta(Name = "全部", Order = -1)]
        All = -1,
        [EnumMeta(Name = "收银台", Order = 0)]
        Pos = 0,
        [EnumMeta(Name = "自助收银台", Order = 1)]
        SelfServicePos = 1,
        [EnumMeta(Name = "微pos", Order = 2)]
        TinyPos = 2,
        [EnumMeta(Name = "微商店", Order = 3)]
        Mall = 3,
        // 其它写法，与上面同值
        PosOrder = Pos,

        // Other names the service code (022) uses for the members above.
        StoreReceive = Pos,
    }

}
