/*
 * Picks a template by container position, so an ItemsControl renders at most three items with
 * DefaultTemplate.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls.Order
{
    public class LimitedItemsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate HiddenTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var ic = ItemsControl.ItemsControlFromItemContainer(container);
            if (ic == null) return HiddenTemplate;
            // Indices 0 to 2 get DefaultTemplate. With five items, indices 3 and 4 get
            // HiddenTemplate.
            return ic.ItemContainerGenerator.IndexFromContainer(container) >= 3 ? HiddenTemplate : DefaultTemplate;
        }
    }
}
