namespace MiveDor.Cashier.Common.Enums
{
    /// <summary>
    /// The values are implicit (0, 1, 2), so reordering these tabs changes the number behind each
    /// one.
    /// </summary>
    public enum AISettingTab
    {
        /// <summary>
        /// 学习管理
        /// </summary>
        LearnManagement,
        /// <summary>
        /// 基础设置
        /// </summary>
        BaseSetting,
        /// <summary>
        /// 识别设置
        /// </summary>
        RecognitionSetting
    }
}
