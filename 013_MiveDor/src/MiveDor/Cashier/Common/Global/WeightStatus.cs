using System.ComponentModel;

namespace MiveDor.Cashier.Common.Global
{
    /// <summary>
    /// The values are explicit 0–9, so reordering members keeps stored numbers valid. NoWeight is
    /// 0, so an unset status reads as NoWeight. Description supplies the display text.
    /// </summary>
    public enum WeightStatus
    {
        /// <summary>
        /// 无重量
        /// </summary>
        [Description("无重量")]
        NoWeight = 0,

        /// <summary>
        /// 称重中
        /// </summary>
        [Description("称重中")]
        Weighting = 1,

        /// <summary>
        /// 重量稳定
        /// </summary>
        [Description("稳定")]
        Stable = 2,

        /// <summary>
        /// 负重量
        /// </summary>
        [Description("负重量")]
        NegativeWeight = 3,

        /// <summary>
        /// 负载
        /// </summary>
        [Description("负载")]
        Load = 4,

        /// <summary>
        /// 超载
        /// </summary>
        [Description("超载")]
        OverLoad = 5,

        /// <summary>
        /// 异常
        /// </summary>
        [Description("异常")]
        Error = 6,

        /// <summary>
        /// 待称重
        /// </summary>
        [Description("待称重")]
        UnWeight = 7,

        /// <summary>
        /// 清零
        /// </summary>
        [Description("清零")]
        ClearZero = 8,

        /// <summary>
        /// 去皮
        /// </summary>
        [Description("去皮")]
        PeelSkin = 9,
    }
}
