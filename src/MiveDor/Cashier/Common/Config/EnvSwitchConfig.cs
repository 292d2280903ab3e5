namespace MiveDor.Cashier.Common.Config
{
    /// <summary>
    /// 本地配置文件（cashier.ini）中环境开关的节与键
    /// </summary>
    public static class EnvSwitchConfig
    {
        /// <summary>
        /// 环境开关节
        /// </summary>
        public const string Section_EnvSwitch = "EnvSwitch";

        /// <summary>
        /// 生鲜条码按日重置定时器的频率（小时）
        /// </summary>
        public const string KEY_ResetIndexTimerFrequencyHour = "ResetIndexTimerFrequencyHour";

        /// <summary>
        /// 程序重启周期类型
        /// </summary>
        public const string KEY_RestartCycType = "RestartCycType";

        /// <summary>
        /// 每日重启时间（小时，0-24）
        /// </summary>
        public const string KEY_DAILY_RESTART_TIME = "DailyRestartTime";

        /// <summary>
        /// 重启周期类型：每日重启
        /// </summary>
        public const string RESTART_CYC_TYPE_DAY = "1";

        /// <summary>
        /// 默认每日重启时间（小时）
        /// </summary>
        public const string DEFAULT_RESTART_TIME = "3";
    }
}
