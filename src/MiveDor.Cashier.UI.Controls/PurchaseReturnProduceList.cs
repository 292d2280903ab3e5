/*
 * XListBox whose Style can be swapped through two dependency properties: ListBoxStyle holds a
 * candidate style, and SelectStyle changing to true copies it into Style.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MiveDor.Cashier.UI.Controls
{
    public class PurchaseReturnProduceList : XListBox
    {
        public Style ListBoxStyle
        {
            get { return (Style)GetValue(ListBoxStyleProperty); }
            set
            {
                SetValue(ListBoxStyleProperty, value);
            }
        }
        public static readonly DependencyProperty ListBoxStyleProperty = DependencyProperty.Register("ListBoxStyle", typeof(Style), typeof(PurchaseReturnProduceList), new PropertyMetadata(null));


        public bool SelectStyle
        {
            get { return (bool)GetValue(SelectStyleProperty); }
            set
            {
                SetValue(SelectStyleProperty, value);
            }
        }
        public static readonly DependencyProperty SelectStyleProperty =
            DependencyProperty.Register("SelectStyle", typeof(bool), typeof(PurchaseReturnProduceList), new PropertyMetadata(false, OnPropertyChange));

        /// <summary>
        /// Runs only on a value change, so ListBoxStyle must be set before SelectStyle turns true;
        /// setting SelectStyle back to false keeps the style already applied.
        /// </summary>
        private static void OnPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                var box = d as PurchaseReturnProduceList;
                // A null ListBoxStyle is skipped, so Style is not cleared.
                if (box != null && box.ListBoxStyle != null)
                    box.Style = box.ListBoxStyle;
            }
        }
    }
}
