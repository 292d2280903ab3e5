/*
 * Gives an XListBox a custom item container that becomes selected when its template border bd
 * receives a left mouse button press.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    public class PurchaseOnceCardListBox : XListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new PurchaseOnceCardListBoxItem();
        }
    }

    public class PurchaseOnceCardListBoxItem : XListBoxItem
    {
        private Border bd;

        public PurchaseOnceCardListBoxItem()
        {
            Loaded += PurchaseOnceCardListBoxItem_Loaded;
        }

        private void PurchaseOnceCardListBoxItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Caching bd keeps later Loaded events from adding a second click handler. While the
            // template part is missing, the field stays null and each Loaded tries again.
            if (bd == null)
            {
                bd = GetTemplateChild("bd") as Border;
                if (bd != null)
                {
                    bd.MouseLeftButtonDown += Bd_MouseLeftButtonDown;
                }
            }
        }

        private void Bd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsSelected = true;
        }
    }
}
