using HandyControl.Controls;
using System.Windows;

namespace MiveDor.Cashier.UI.Controls.AttachProperties
{
    /// <summary>
    /// 主内容区封装 用于承载主内容区的布局
    /// </summary>
    public class MainInfoElement : TitleElement
    {
        /// <summary>
        /// Adds a placeholder font size, default 32, to the inherited TitleElement properties. It
        /// is owned by MainInfoElement, not TitleElement.
        /// </summary>
        public static void SetPlaceholderFontSize(DependencyObject element, double value)
        {
            element.SetValue(PlaceholderFontSizeProperty, value);
        }

        public static double GetPlaceholderFontSize(DependencyObject element)
        {
            return (double)element.GetValue(PlaceholderFontSizeProperty);
        }

        // Using a DependencyProperty as the backing store for PlaceholderFontSize.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PlaceholderFontSizeProperty =
            DependencyProperty.RegisterAttached("PlaceholderFontSize", typeof(double), typeof(MainInfoElement), new PropertyMetadata(32.0));
    }
}
