namespace Product.Infrastructure.Enums
{
    /// <summary>
    /// 商品类型选项：类型与显示名称
    /// </summary>
    public class ProductType
    {
        /// <summary>
        /// 类型
        /// </summary>
        public ProductTypeEnum Type { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }
}
