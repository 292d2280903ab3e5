/*
 * Gives a standard ListBox a custom item container that selects itself when the left mouse button
 * goes down on the template part named bd.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class ProOrderListBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ProOrderListBoxItem();
        }
    }

    /// <summary>
    /// 普通订单中的ListBoxItem
    /// </summary>
    public class ProOrderListBoxItem : ListBoxItem
    {
        private Border bd;

        public ProOrderListBoxItem()
        {
            Loaded += ProOrderListBoxItem_Loaded;
        }

        private void ProOrderListBoxItem_Loaded(object sender, RoutedEventArgs e)
        {
            // The bd border is looked up and cached on the first Loaded that finds it, so the
            // click handler is attached once even if Loaded fires again. A template without bd
            // leaves the field null, and the lookup is retried later.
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
