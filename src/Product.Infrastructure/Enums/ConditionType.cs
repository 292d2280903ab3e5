using System.ComponentModel;

namespace Product.Infrastructure.Enums
{
    /// <summary>
    /// 盘点商品筛选条件（值即请求的type）
    /// </summary>
    public enum ConditionType
    {
        /// <summary>
        /// 超过一个月未盘点
        /// </summary>
        [Description("超过一个月未盘点")]
        OverMonth = 1,
        /// <summary>
        /// 超过一个季度未盘点
        /// </summary>
        [Description("超过一个季度未盘点")]
        OverBulkQuarter = 2,
        /// <summary>
        /// 超过一年未盘点
        /// </summary>
        [Description("超过一年未盘点")]
        Overtime = 3,
        /// <summary>
        /// 负库存
        /// </summary>
        [Description("负库存")]
        Negative = 4,
    }
}
