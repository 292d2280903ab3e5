/*
 * Extends ItemsControl with two dependency properties, so they can be set from XAML, styles or
 * bindings: an item height defaulting to 58, and an item margin defaulting to 8 on the right side
 * only.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Modules.Resources.Assests
{
    public class PosCategoryItems : ItemsControl
    {
        /// <summary>
        /// No validation callback is registered, so zero or negative heights are stored as given.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register(nameof(ItemHeight), typeof(int), typeof(PosCategoryItems), new PropertyMetadata(58));

        public static readonly DependencyProperty ItemMarginProperty = DependencyProperty.Register(nameof(ItemMargin), typeof(Thickness), typeof(PosCategoryItems), new PropertyMetadata(new Thickness(0, 0, 8, 0)));

        public int ItemHeight
        {
            get { return (int)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        public Thickness ItemMargin
        {
            get { return (Thickness)GetValue(ItemMarginProperty); }
            set { SetValue(ItemMarginProperty, value); }
        }
    }
}
