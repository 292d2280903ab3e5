using System.ComponentModel;

namespace Product.Infrastructure.Enums
{
    /// <summary>
    /// 新增商品的类型（值与商品的pType一致）
    /// </summary>
    public enum MivedorProductType
    {
        /// <summary>
        /// 普通商品
        /// </summary>
        [Description("普通商品")]
        Common = 0,
        /// <summary>
        /// 称重/计数商品
        /// </summary>
        [Description("称重商品")]
        Weigh = 1,
        /// <summary>
        /// 组合商品
        /// </summary>
        [Description("组合商品")]
        MakeUp = 2,
    }
}
