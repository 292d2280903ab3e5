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
        RecognitionSetting,
        // 设置页上的标题写法，与上面同值
        开启学习方式 = LearnManagement,
        基础能力配置 = BaseSetting,
        识别效果配置 = RecognitionSetting
    }
}
