/*
 * Supplies each generated row as a StoreOrderListBoxItemBase constructed with this list passed in
 * as its argument.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 出货单列表容器ListBox
    /// </summary>
    public class DispatchOutOrderListBox : StoreOrderListBoxBase
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new StoreOrderListBoxItemBase(this);
        }
    }
}
