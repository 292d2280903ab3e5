/*
 * Wraps each item in an OrderProductListItem container.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 订单商品控件
    /// </summary>
    public class OrderProductList : ListBox
    {
        /// <summary>
        /// Plain property, not a dependency property, so changing it later raises no change
        /// notification.
        /// </summary>
        public string Header { get; set; } = "品名";
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new OrderProductListItem();
        }
    }
}
