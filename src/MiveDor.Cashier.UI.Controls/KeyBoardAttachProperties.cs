/*
 * Two attached properties that push a background brush and a font size onto any Control they are
 * set on, through change callbacks. On an object that is not a Control the value is stored but has
 * no visible effect.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 屏幕键盘的附加属性：设置在键盘控件上时改变它的背景与字体大小
    /// </summary>
    public static class KeyBoardAttachProperties
    {
        /// <summary>
        /// The default is null. Callbacks run only when the value changes, so leaving it unset
        /// never touches the control's Background.
        /// </summary>
        public static readonly DependencyProperty UCBackgroundProperty =
            DependencyProperty.RegisterAttached("UCBackground", typeof(Brush), typeof(KeyBoardAttachProperties), new PropertyMetadata(null, OnUCBackgroundChanged));

        public static Brush GetUCBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(UCBackgroundProperty);
        }

        public static void SetUCBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(UCBackgroundProperty, value);
        }

        /// <summary>
        /// The default is 15. Setting 15 on an element that has no value yet is not a change, so
        /// the callback does not run and the control keeps its own FontSize.
        /// </summary>
        public static readonly DependencyProperty UCFontSizeProperty =
            DependencyProperty.RegisterAttached("UCFontSize", typeof(double), typeof(KeyBoardAttachProperties), new PropertyMetadata(15D, OnUCFontSizeChanged));

        public static double GetUCFontSize(DependencyObject obj)
        {
            return (double)obj.GetValue(UCFontSizeProperty);
        }

        public static void SetUCFontSize(DependencyObject obj, double value)
        {
            obj.SetValue(UCFontSizeProperty, value);
        }

        private static void OnUCBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Control control)
            {
                // Setting the attached value to null, or to anything that is not a Brush, clears
                // Background to null.
                control.Background = e.NewValue as Brush;
            }
        }

        private static void OnUCFontSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Control control)
            {
                // The cast cannot fail, because the property is registered as double.
                control.FontSize = (double)e.NewValue;
            }
        }
    }
}
