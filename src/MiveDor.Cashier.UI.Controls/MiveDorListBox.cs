/*
 * Makes this list box wrap each item in a SmallOrderListBoxItem, a ListBoxItem that adds nothing
 * but its own type for styles to match.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    public class SmallOrderListBox : ListBox
    {
        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            return new SmallOrderListBoxItem();
        }
    }

    public class SmallOrderListBoxItem : ListBoxItem
    {
        public SmallOrderListBoxItem()
        { 
        }
    }

}
