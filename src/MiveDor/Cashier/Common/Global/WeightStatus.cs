using System.ComponentModel;

namespace MiveDor.Cashier.Common.Global
{
    /// <summary>
    /// The values are explicit 0–14, so reordering members keeps stored numbers valid. NoWeight is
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

        /// <summary>
        /// 欠载
        /// </summary>
        [Description("欠载")]
        Underload = 10,

        /// <summary>
        /// 状态未知
        /// </summary>
        [Description("未知")]
        Unknown = 11,

        /// <summary>
        /// 首次标定
        /// </summary>
        [Description("首次标定")]
        FirstCalibration = 12,

        /// <summary>
        /// 曾经有称重量未清空
        /// </summary>
        [Description("未清空")]
        曾经有称重量未清空 = 13,

        /// <summary>
        /// 非秤上读取的重量(由电脑自动带入)
        /// </summary>
        [Description("自动")]
        AutoFromComputer = 14,

        // 各款秤协议里的其它写法，与上面同值
        Normal = Stable,
        Stabilization = Stable,
        Settled = Stable,
        Ok = Stable,
        称重成功 = Stable,
        发烧稳定 = Stable,
        Teminor = Weighting,
        Unstable = Weighting,
        Instable = Weighting,
        Dynamic = Weighting,
        连续不稳定 = Weighting,
        等待稳定 = Weighting,
        空秤 = NoWeight,
        Zero = NoWeight,
        Standby = NoWeight,
        理论稳定 = NoWeight,
        Negative = NegativeWeight,
        负重 = NegativeWeight,
        Over = OverLoad,
        Overload = OverLoad,
        过载 = OverLoad,
        Exception = Error,
        称重异常 = Error,
        打开端口失败 = Error,
        PortDisConnect = Error,
        清零 = ClearZero,
        去皮 = PeelSkin,
        OffsetAdjusting = PeelSkin,
        Under = Underload,
        欠载 = Underload,
        Lack = Underload,

        // Other names the service code (022) uses for the members above.
        InvalidValue = Error,
        Moving = Weighting,
        ZeroLoad = NoWeight,
    }
}
