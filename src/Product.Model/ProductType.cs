using Product.Infrastructure.Enums;

namespace Product
{
    /// <summary>
    /// 商品类型选项：类型与显示名称。
    /// 在根命名空间Product中，各Product.*命名空间下直接可见，不与MiveDor.Cashier.Dtos.Enums.ProductType枚举冲突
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
