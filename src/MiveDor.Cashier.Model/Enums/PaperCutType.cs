namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 小票打印后的切纸方式
    /// </summary>
    public enum PaperCutType
    {
        /// <summary>
        /// 不切纸
        /// </summary>
        No = 0,

        /// <summary>
        /// 半切
        /// </summary>
        Partial = 1,

        /// <summary>
        /// 全切
        /// </summary>
        Full = 2
    }
}
