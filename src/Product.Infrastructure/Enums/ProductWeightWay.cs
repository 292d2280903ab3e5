namespace Product.Infrastructure.Enums
{
    /// <summary>
    /// 称重商品的计价方式（值与商品的weightWay一致）
    /// </summary>
    public enum ProductWeightWay
    {
        /// <summary>
        /// 计重
        /// </summary>
        Weight = 1,
        /// <summary>
        /// 计数
        /// </summary>
        Count = 2,
    }
}
