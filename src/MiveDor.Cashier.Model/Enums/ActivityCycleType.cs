using System.ComponentModel;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 活动周期类型
    /// </summary>
    public enum ActivityCycleType
    {
        /// <summary>
        /// 不重复
        /// </summary>
        [Description("不重复")]
        NotRepeat = -1,

        /// <summary>
        /// 每月
        /// </summary>
        [Description("每月")]
        Months = 1,
        /// <summary>
        /// 每周
        /// </summary>
        [Description("每周")]
        Weeks = 2,
        /// <summary>
        /// 每日
        /// </summary>
        [Description("每日")]
        Days = 3,

        // Other names the service code (022) uses for the members above.
        RegularTime = Days,
    }
}
