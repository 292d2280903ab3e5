/*
 * ListBox that generates a RefDispatchOrderItem as the container for each of its items.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    public class RefDispatchOrder : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RefDispatchOrderItem();
        }
    }
}
