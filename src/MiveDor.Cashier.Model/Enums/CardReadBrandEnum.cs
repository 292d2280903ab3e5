namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// Member names contain Chinese characters, so their string form is not ASCII.
    /// </summary>
    public enum CardReadBrandEnum
    {
        /// <summary>
        /// 未设置
        /// </summary>
        None = 0,
        /// <summary>
        /// 明华 U010
        /// </summary>
        明华_U010 = 1,

        /// <summary>
        /// 索利克 302HU
        /// </summary>
        索利克_302HU = 2
    }

}
