using System.Windows;
namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// Attached boolean flags with no change callbacks. Setting them only stores a value, default
    /// false, for styles, triggers or bindings to read. Nothing in this class reacts to them.
    /// </summary>
    public static  class AttatchedProperties
    {
        public static readonly DependencyProperty IsMouseOverMockedProperty =
            DependencyProperty.RegisterAttached("IsMouseOverMocked", typeof(bool), typeof(AttatchedProperties),
            new PropertyMetadata(false));

        public static bool GetIsMouseOverMocked(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseOverMockedProperty);
        }

        public static void SetIsMouseOverMocked(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseOverMockedProperty, value);
        }

        public static readonly DependencyProperty IsShowInTotalRowProperty =
          DependencyProperty.RegisterAttached("IsShowInTotalRow", typeof(bool), typeof(AttatchedProperties),
          new PropertyMetadata(false));

        public static bool GetIsShowInTotalRow(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsShowInTotalRowProperty);
        }

        public static void SetIsShowInTotalRow(DependencyObject obj, bool value)
        {
            obj.SetValue(IsShowInTotalRowProperty, value);
        }
    }
}
