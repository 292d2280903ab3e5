namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// IC卡写入状态
    /// </summary>
    public enum CardFillState
    {
        /// <summary>
        /// 空卡
        /// </summary>
        Empty,

        /// <summary>
        /// 已写入
        /// </summary>
        Written,

        /// <summary>
        /// 无法识别
        /// </summary>
        Unrecognized
    }
}
