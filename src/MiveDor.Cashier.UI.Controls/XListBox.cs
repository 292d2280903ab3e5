/*
 * A list box whose lines take no keyboard focus, scroll the selected item into view after each
 * selection change, and select themselves on the tunneling mouse-down, so a press on any child
 * inside a line still selects it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    public class XListBox : ListBox
    {

        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            return new XListBoxItem() { Focusable = false };
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (this.SelectedItem != null)
            {
                this.ScrollIntoView(this.SelectedItem);
            }
        }
    }

    public class XListBoxItem : ListBoxItem
    {
        public XListBoxItem()
        {
            PreviewMouseLeftButtonDown += XListBoxItem_PreviewMouseLeftButtonDown;
        }

        void XListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem item = sender as ListBoxItem;
            // Selects only when not yet selected, so pressing an already selected line leaves the
            // selection as is.
            if (item != null && item.IsSelected == false)
            {
                item.IsSelected = true;
            }
        }
    }
}
