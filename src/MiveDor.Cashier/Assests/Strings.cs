namespace MiveDor.Cashier.Assests
{
    /// <summary>
    /// 标签设计用到的文本
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// 日志：输入框失去焦点，切换为展示模式
        /// </summary>
        public const string DebugSwitchInputToViewMode = "标签元素输入框失去焦点，切换为展示模式";

        /// <summary>
        /// 日志：已是输入模式
        /// </summary>
        public const string DebugOpenDesignInput = "标签元素已是输入模式，忽略点击";

        /// <summary>
        /// 日志：两次点击的间隔，{0}为毫秒数
        /// </summary>
        public const string DebugDoubleClickTime = "标签元素两次点击间隔：{0}毫秒";

        /// <summary>
        /// 纸张高度必须大于0
        /// </summary>
        public const string CheckBarCodeHasGreaterHightThanZero = "纸张高度必须大于0";

        /// <summary>
        /// 画布高度必须大于0
        /// </summary>
        public const string CheckBarCodeHeight = "画布高度必须大于0";
    }
}
