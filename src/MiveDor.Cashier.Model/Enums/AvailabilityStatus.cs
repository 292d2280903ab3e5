using System.ComponentModel;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 可用状态
    /// </summary>
    public enum AvailabilityStatus
    {
        /// <summary>
        /// 未使用
        /// </summary>
        [Description("未使用")]
        Available,
        /// <summary>
        /// 已使用
        /// </summary>
        [Description("已使用")]
        Used,
        /// <summary>
        /// 已过期
        /// </summary>
        [Description("已过期")]
        Expired,
        /// <summary>
        /// 已作废
        /// </summary>
        [Description("已作废")]
        Invalid,
        /// <summary>
        /// 不可用（结算时从会员券列表中移除）
        /// </summary>
        [Description("不可用")]
        NoUse
    }
}
