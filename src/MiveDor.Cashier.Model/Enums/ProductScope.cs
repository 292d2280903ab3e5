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
        Brand = 3,

        // Other names the service code (022) uses for the members above.
        OrderScope = All,
        SpecialProduct = Product,
        SpecScope = Product,
        Single = Product,
        AppointedProductAndAppointedCategoryExcluded = Product,
        不参与 = All,
        Department = All,
        Payable = Category,

        // Names the service code (022) uses that match no member above; next free values.
        Item = 4,
    }
}
