/*
 * Holds two attached properties that any element can carry and styles can read: a placeholder
 * foreground brush, gray by default, and an icon size, 16 by default.
 */
using System.Windows;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls.AttachProperties
{
    /// <summary>
    /// 画刷封装 统一使用这个类 避免使用相同画刷类但不同的资源 导致在界面中  背景色一样的背景前景不能同步的问题
    /// </summary>
    public class BrushElement
    {

        /// <summary>
        /// Returns Brushes.Gray when nothing was set. That brush is frozen and shared, so it cannot
        /// be modified in place.
        /// </summary>
        public static Brush GetPlaceholderForground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(PlaceholderForgroundProperty);
        }

        /// <summary>
        /// Sets the brush on the given element. Setting it does not notify other elements, and
        /// styles must read it back through the attached property.
        /// </summary>
        public static void SetPlaceholderForground(DependencyObject obj, Brush value)
        {
            obj.SetValue(PlaceholderForgroundProperty, value);
        }

        // Using a DependencyProperty as the backing store for PlaceholderForground.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PlaceholderForgroundProperty =
            DependencyProperty.RegisterAttached("PlaceholderForground", typeof(Brush), typeof(BrushElement), new PropertyMetadata(Brushes.Gray));
        /// <summary>
        /// 图标大小
        /// </summary>
        public static double GetIconSize(DependencyObject obj)
        {
            // The unboxing cast matches the property's registered type, double.
            return (double)obj.GetValue(IconSizeProperty);
        }

        public static void SetIconSize(DependencyObject obj, double value)
        {
            obj.SetValue(IconSizeProperty, value);
        }
        /// <summary>
        /// The default is written as 16.0 because the metadata default must match the registered
        /// type double. An integer literal would be boxed as int, and registration would throw.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty =
            DependencyProperty.RegisterAttached("IconSize", typeof(double), typeof(BrushElement), new PropertyMetadata(16.0));




    }
}
