/*
 * Activity states coded 10 to 13, each with a caption. The default value 0 matches no member.
 */
using System.ComponentModel;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 商品活动状态
    /// </summary>
    public enum EffectiveStatus
    {
        [Description("已生效")]
        EFFECTIVE = 10,
        [Description("未生效")]
        INEFFECTIVE = 11,
        [Description("已终止")]
        TERMINATED = 12,
        [Description("已结束")]
        OVER = 13
    }
}
