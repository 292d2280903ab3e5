using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Model.Enums.Member
{
    /// <summary>
    /// 充值单类型
    /// </summary>
    public enum RechargeOrderType
    {
        /// <summary>
        /// Order equals the numeric value for each recharge type.
        /// </summary>
        [EnumMeta(Description = "充值", Order = 0)]
        Recharge = 0,

        [EnumMeta(Description = "反向充值", Order = 1)]
        ReverseRecharge = 1,

        [EnumMeta(Description = "退充值", Order = 2)]
        Return = 2,

        // Other names the service code (022) uses for the members above.
        ReverseBack = ReverseRecharge,
    }
}
