/*
 * Declares attached properties that describe an icon for any element: geometry, image source,
 * text, foreground brush and font size. Styles and templates can read these to draw the icon.
 * Every property is plain storage with no change callback, and each one except the brush and font
 * size defaults to null.
 */
using System.Windows;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls.AttachProperties
{
    /// <summary>
    /// The class keeps no state beyond the static property registrations and the shared default
    /// brush.
    /// </summary>
    public class IconElement
    {
        /// <summary>
        /// Stores the geometry on the element. The default is null, meaning no geometry.
        /// </summary>
        public static void SetGeometry(DependencyObject element, Geometry value)
        {
            element.SetValue(GeometryProperty, value);
        }

        /// <summary>
        /// The cast to Geometry matches the registered property type.
        /// </summary>
        public static Geometry GetGeometry(DependencyObject element)
        {
            return (Geometry)element.GetValue(GeometryProperty);
        }
        // Using a DependencyProperty as the backing store for Icon.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty GeometryProperty =
            DependencyProperty.RegisterAttached("Geometry", typeof(Geometry), typeof(IconElement), new PropertyMetadata(null));

        /// <summary>
        /// The default is null through default(ImageSource), so an element without an image reads
        /// back null.
        /// </summary>
        public static ImageSource GetImageSource(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(ImageSourceProperty);
        }

        public static void SetImageSource(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(ImageSourceProperty, value);
        }
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.RegisterAttached("ImageSource", typeof(ImageSource), typeof(IconElement), new PropertyMetadata(default(ImageSource)));

        /// <summary>
        /// The getter and setter use IconTextProoerty, so code that refers to this property must
        /// use that field name as it stands.
        /// </summary>
        public static string GetIconText(DependencyObject obj)
        {
            return (string)obj.GetValue(IconTextProoerty);
        }

        public static void SetIconText(DependencyObject obj, string value)
        {
            obj.SetValue(IconTextProoerty, value);
        }
        /// <summary>
        /// An empty PropertyMetadata gives a null default for this string.
        /// </summary>
        public static readonly DependencyProperty IconTextProoerty =
            DependencyProperty.RegisterAttached("IconText", typeof(string), typeof(IconElement),new PropertyMetadata());
        /// <summary>
        /// An explicit brush set here overrides the shared gray default for this element only.
        /// </summary>
        public static void SetIconForeground(DependencyObject element, Brush value)
        {
            element.SetValue(IconForegroundProperty, value);
        }

        public static Brush GetIconForeground(DependencyObject element)
        {
            return (Brush)element.GetValue(IconForegroundProperty);
        }

        /// <summary>
        /// Static initializers run in textual order, so this brush must be declared before
        /// IconForegroundProperty. Otherwise a null default would be registered. The six-digit hex
        /// form parses as a fully opaque color.
        /// </summary>
        private static SolidColorBrush IconForBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666"));

        // Using a DependencyProperty as the backing store for IconForeground.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IconForegroundProperty =
            DependencyProperty.RegisterAttached("IconForeground", typeof(Brush), typeof(IconElement), new PropertyMetadata(IconForBrush));


        /// <summary>
        /// The unboxing cast matches the registered double type.
        /// </summary>
        public static double GetIconFontSize(DependencyObject obj)
        {
            return (double)obj.GetValue(IconFontSizeProperty);
        }

        public static void SetIconFontSize(DependencyObject obj, double value)
        {
            obj.SetValue(IconFontSizeProperty, value);
        }
        /// <summary>
        /// The default is written as 14.0 so the boxed value is a double, which matches the
        /// registered type. An int literal would fail registration.
        /// </summary>
        public static readonly DependencyProperty IconFontSizeProperty =
            DependencyProperty.RegisterAttached("IconFontSize", typeof(double), typeof(IconElement), new PropertyMetadata(14.0));
    }
}
