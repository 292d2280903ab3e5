/*
 * Page names used when navigating to product pages; each value is the same text as its constant
 * name.
 */
namespace MiveDor.Cashier.Common.Share
{
    /// <summary>
    /// 商品模块页面名，与页面注册导航时用的名字(类名)一致
    /// </summary>
    public class ViewNames
    {
        public const string FastAddProductView = "FastAddProductView";
        public const string AddProductView = "AddProductView";
        public const string UnitSelectView = "UnitSelectView";
        public const string SelectedTypeView = "SelectedTypeView";
    }
}
