/*
 * Pairs a bindable IsChecked dependency property, which defaults to false, with a plain Tag
 * object. Only IsChecked can serve as a binding target or raise change notification through the
 * property system.
 */
using System.Windows;

namespace MiveDor.Cashier.UI.Controls
{
    public class TagCheckedItem : DependencyObject
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(TagCheckedItem));
       
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }         
        public object Tag{ get; set; }
    }
}
