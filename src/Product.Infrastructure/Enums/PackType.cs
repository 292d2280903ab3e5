namespace Product.Infrastructure.Enums
{
    /// <summary>
    /// 包装商品的添加类型
    /// </summary>
    public enum PackType
    {
        /// <summary>
        /// 单品
        /// </summary>
        Single = 0,
        /// <summary>
        /// 整箱（包装）
        /// </summary>
        Box = 1,
        /// <summary>
        /// 同Box
        /// </summary>
        Pack = Box,
    }
}
