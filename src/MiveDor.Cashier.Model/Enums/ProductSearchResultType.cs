using System.ComponentModel;

namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 商品搜索结果类型
    /// </summary>
    public enum ProductSearchResultType
    {
        /// <summary>
        /// 精确匹配到了一个结果
        /// </summary>
        [Description("精确匹配到了一个结果")]
        OnlyOneExact = 0,

        /// <summary>
        /// 精确匹配到多个结果
        /// </summary>
        [Description("精确匹配到多个结果")]
        MultiSpecificationsExact = 1,

        /// <summary>
        /// 其他结果（多个结果或无结果）
        /// </summary>
        [Description("其他结果（多个结果或无结果）")]
        OtherResult = 2
    }
}
