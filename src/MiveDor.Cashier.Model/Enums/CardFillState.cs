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
        Unrecognized,

        // Other names the service code (022) uses for the members above.
        Normal = Written,
        Invalid = Unrecognized,

        // Names the service code (022) uses that match no member above; next free values.
        None = 3,
    }
}
