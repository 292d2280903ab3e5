namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 大纲价格类型
    /// </summary>
    public enum OutlinePriceType
    {
        /// <summary>
        /// 原价
        /// </summary>
        Original = 0,
        /// <summary>
        /// 促销价
        /// </summary>
        Promotion = 1,

        // Names the service code (022) uses that match no member above; next free values.
        ProductUnitPrice = 2,
    }
}
