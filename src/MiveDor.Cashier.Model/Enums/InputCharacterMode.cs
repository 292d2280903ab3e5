namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 输入法字符模式
    /// </summary>
    public enum InputCharacterMode
    {
        /// <summary>
        /// 中英混输
        /// </summary>
        All = -1,
        /// <summary>
        /// All is -1, so a default 0 means Alpha.
        /// </summary>
        Alpha = 0,
        Number = 1,
        AlphaNumber = 2,
        MobileNumber = 3
    }
}
