/*
 * Declares a string attached property, BadgeText, that XAML can set on any element through the
 * static Get/Set pair. Its default is the empty string, not null.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace MiveDor.Cashier.UI.Controls
{
    public static class ButtonExtensions
    {
        public static readonly DependencyProperty BadgeTextProperty = DependencyProperty.RegisterAttached("BadgeText", typeof(string), typeof(ButtonExtensions), new PropertyMetadata(string.Empty));
                
        public static string GetBadgeText(DependencyObject obj)
        {
            return (string)obj.GetValue(BadgeTextProperty);
        }

        public static void SetBadgeText(DependencyObject obj, string value)
        {
            obj.SetValue(BadgeTextProperty, value);
        }
    }
}
