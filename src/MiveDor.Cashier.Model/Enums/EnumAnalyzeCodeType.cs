using System.ComponentModel;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 码类型商品规则分析
    /// </summary>
    public enum EnumAnalyzeCodeType
    {
        /// <summary>
        /// MobilyPay is spelled as declared; 0 is its value and the default.
        /// </summary>
        [Description("付款码")]
        MobilyPay = 0,
        [Description("包装码")]
        PackagedProduct = 1,
        [Description("商品关键字")]
        Product = 2,
        [Description("输入金额直接销售无码商品")]
        NoBarcode = 3,
        [Description("会员码")]
        MemberCode = 4,

        // Other names the service code (022) uses for the members above.
        BarCode = Product,
    }
}
