/*
 * Each item container this list generates is a new StoreOrderListBoxItemBase that receives the
 * list itself at construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 出货单商品列表
    /// </summary>
    public class DispatchOutOrderProduct : StoreOrderListBoxBase
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new StoreOrderListBoxItemBase(this);
        }
    }
}
