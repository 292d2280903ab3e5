using System.ComponentModel;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 应用类型（活动）
    /// </summary>
    public enum ProductScope
    {
        /// <summary>
        /// The values run from 0 (whole store) up to 3 (brand).
        /// </summary>
        [Description("全场")]
        All = 0,

        [Description("分类")]
        Category = 1,

        [Description("商品")]
        Product = 2,

        [Description("品牌")]
        Brand = 3
    }
}
