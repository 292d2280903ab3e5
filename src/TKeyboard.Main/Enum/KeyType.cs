namespace TKeyboard.Main.Enum
{
    /// <summary>
    /// 按键类型
    /// </summary>
    public enum KeyType
    {
        /// <summary>
        /// 普通键(符号等)
        /// </summary>
        Normal,
        /// <summary>
        /// 小写字母
        /// </summary>
        LowerLetter,
        /// <summary>
        /// 数字
        /// </summary>
        Number,
        /// <summary>
        /// 确认
        /// </summary>
        ConfirmKey,
        /// <summary>
        /// 退格
        /// </summary>
        Backspace,
        /// <summary>
        /// 切换到大写
        /// </summary>
        ToUpper,
        /// <summary>
        /// 切换到小写
        /// </summary>
        ToLower,
        /// <summary>
        /// 中英文切换
        /// </summary>
        CnEn,
        /// <summary>
        /// 返回英文字母(退出中文)
        /// </summary>
        ToAbc
    }
}
