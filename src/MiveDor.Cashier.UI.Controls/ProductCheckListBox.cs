/*
 * ListBox that wraps each generated item in a ProductCheckListBoxItem container.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    public class ProductCheckListBox : ListBox
    {
        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            return new ProductCheckListBoxItem();
        }
    }
}
