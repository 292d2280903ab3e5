/*
 * ListBox that creates a QuickCheckDetailListboxItem as the container for every item it displays.
 */
using System.Windows.Automation;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    public class QuickCheckDetailListbox : ListBox
    {
        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            return new QuickCheckDetailListboxItem();
        }
    }
}
