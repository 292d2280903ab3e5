/*
 * Gives an XListBox its own item container, which selects itself when the left mouse button goes
 * down on the template part named bd.
 */
using MiveDor.Cashier.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    public class BuyOnceCardListBox : XListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new BuyOnceCardListBoxItem();
        }
    }

    public class BuyOnceCardListBoxItem : XListBoxItem
    {
        private Border bd;

        public BuyOnceCardListBoxItem()
        {
            Loaded += BuyOnceCardListBoxItem_Loaded;
        }

        private void BuyOnceCardListBoxItem_Loaded(object sender, RoutedEventArgs e)
        {
            // The border is cached, so repeated Loaded events attach the click handler only once.
            // If the template has no bd part, the lookup is retried on the next Loaded.
            if (bd == null)
            {
                bd = this.GetTemplateChild("bd") as Border;
                if (bd != null)
                {
                    bd.MouseLeftButtonDown += Bd_MouseLeftButtonDown;
                }
            }
        }

        private void Bd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.IsSelected = true;
        }
    }
}
