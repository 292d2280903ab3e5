/*
 * Registers two attached dependency properties, a placeholder foreground brush that defaults to
 * gray and an icon size that defaults to 16. Each has the static Get/Set pair that XAML needs to
 * read and write it on any DependencyObject. The class keeps no state of its own, because the
 * values are stored on the target elements.
 */
using System.Windows;
using System.Windows.Media;

namespace Product.Controls.Attach
{
    /// <summary>
    /// 画刷元素 - Brush
    /// </summary>
    public class BrushElement
    {
        #region - PlaceholderForground 占位符前景色 -
        public static readonly DependencyProperty PlaceholderForgroundProperty =
            DependencyProperty.RegisterAttached("PlaceholderForground", typeof(Brush), typeof(BrushElement), new PropertyMetadata(Brushes.Gray));

        public static Brush GetPlaceholderForground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(PlaceholderForgroundProperty);
        }

        public static void SetPlaceholderForground(DependencyObject obj, Brush value)
        {
            obj.SetValue(PlaceholderForgroundProperty, value);
        }
        #endregion

        #region - IconSize 图标大小 -
        /// <summary>
        /// The default is cast to double because its type must match the registered property type;
        /// a plain int 16 would make registration throw.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty =
            DependencyProperty.RegisterAttached("IconSize", typeof(double), typeof(BrushElement), new PropertyMetadata((double)16));

        public static double GetIconSize(DependencyObject obj)
        {
            return (double)obj.GetValue(IconSizeProperty);
        }

        public static void SetIconSize(DependencyObject obj, double value)
        {
            obj.SetValue(IconSizeProperty, value);
        }
        #endregion
    }
}
