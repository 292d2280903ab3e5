/*
 * Declares three attached brushes that scroll bar styles can read: the thumb fill, the thumb fill
 * on mouse-over, and the track background. Each property is plain storage with a default brush
 * that is parsed from a hex string once, at registration.
 */
using System.Windows;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls.AttachProperties
{
    /// <summary>
    /// The class holds no instance state. Only the static registrations and their default brushes
    /// exist.
    /// </summary>
    public class ScrollBarElement
    {
        /// <summary>
        /// Returns the default thumb brush when nothing was set. That single brush instance is
        /// shared by every element that has no value of its own.
        /// </summary>
        public static Brush GetThumbFill(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ThumbFillProperty);
        }

        /// <summary>
        /// Overrides the thumb fill for this element only.
        /// </summary>
        public static void SetThumbFill(DependencyObject obj, Brush value)
        {
            obj.SetValue(ThumbFillProperty, value);
        }

        // Using a DependencyProperty as the backing store for ThumbFill.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ThumbFillProperty =
            DependencyProperty.RegisterAttached("ThumbFill", typeof(Brush), typeof(ScrollBarElement),
                new PropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5ECF7"))));
        /// <summary>
        /// 鼠标悬浮的 覆盖色
        /// </summary>
        public static Brush GetThumbHoverFill(DependencyObject obj)
        {
            // By default this is the same color as ThumbFill, so the thumb shows no hover change
            // unless this brush or ThumbFill is set.
            return (Brush)obj.GetValue(ThumbHoverFillProperty);
        }

        /// <summary>
        /// Set this to a different brush than ThumbFill to get a visible hover effect.
        /// </summary>
        public static void SetThumbHoverFill(DependencyObject obj, Brush value)
        {
            obj.SetValue(ThumbHoverFillProperty, value);
        }
        /// <summary>
        /// Like the other defaults, this brush is created once and shared by every element that
        /// does not override it.
        /// </summary>
        public static readonly DependencyProperty ThumbHoverFillProperty =
            DependencyProperty.RegisterAttached("ThumbHoverFill", typeof(Brush), typeof(ScrollBarElement),
                new PropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5ECF7"))));

        /// <summary>
        /// 背景
        /// </summary>
        public static Brush GetScrollBarBackground(DependencyObject obj)
        {
            // Returns the default brush parsed from a six-digit hex string, which gives a fully
            // opaque color.
            return (Brush)obj.GetValue(ScrollBarBackgroundProperty);
        }

        /// <summary>
        /// Overrides the track background for this element only.
        /// </summary>
        public static void SetScrollBarBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ScrollBarBackgroundProperty, value);
        }
        /// <summary>
        /// The default brush is created once here, in the static initializer.
        /// </summary>
        public static readonly DependencyProperty ScrollBarBackgroundProperty =
            DependencyProperty.RegisterAttached("ScrollBarBackground", typeof(Brush), typeof(ScrollBarElement),
                new PropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"))));
    

      
    }
}
