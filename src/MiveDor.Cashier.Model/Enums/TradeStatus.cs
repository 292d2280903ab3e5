using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 账单状态
    /// </summary>
    public enum TradeStatus
    {
        /// <summary>
        /// Order equals the numeric value on every member. Values 0 to 2 line up with PayStatus.
        /// The refund states here are 3 and 4, while the same names in RefundStatus are 0 and 1.
        /// </summary>
        [EnumMeta(Description = "全部支付状态", Order = -1)]
        None = -1,
        [EnumMeta(Description = "未支付", Order = 0)]
        NotPaid = 0,
        [EnumMeta(Description = "已支付", Order = 1)]
        Paid = 1,
        [EnumMeta(Description = "支付失败", Order = 2)]
        Closed = 2,
        [EnumMeta(Description = "部分退款", Order = 3)]
        PartialRefund = 3,
        [EnumMeta(Description = "全额退款", Order = 4)]
        FullRefund = 4,

        /// <summary>
        /// 支付结果待定（异常单核实时不再查询）；no EnumMeta, so the status lists are unchanged.
        /// </summary>
        Deferred = 5,

        // Other names the pay screens use for the states above (no EnumMeta).
        Opening = NotPaid,
        Success = Paid,
        PaySucceed = Paid,
        Failed = Closed,

        // Other names the service code (022) uses for the members above.
        NotStart = NotPaid,
        Wait = NotPaid,
    }
}
