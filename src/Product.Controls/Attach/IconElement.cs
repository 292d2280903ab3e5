/*
 * Groups the attached properties an icon template can read: a vector Geometry or an ImageSource,
 * the size, foreground, margin, alignment, and a text glyph with its font size. Each property has
 * a static Get/Set pair for XAML. Only ImageMargin inherits down the element tree; the others
 * apply just to the element they are set on.
 */
using System.Windows;
using System.Windows.Media;

namespace Product.Controls.Attach
{
    /// <summary>
    ///     Attached properties for icons.
    /// </summary>
    public class IconElement
    {
        #region Properties
        /// <summary>
        /// nameof(Geometry) yields the registered name "Geometry", and default(Geometry) is null,
        /// so no shape is drawn until one is set.
        /// </summary>
        public static readonly DependencyProperty GeometryProperty = DependencyProperty.RegisterAttached(nameof(Geometry), typeof(Geometry), typeof(IconElement), new PropertyMetadata(default(Geometry)));

        public static void SetGeometry(DependencyObject element, Geometry value)
        {
            element.SetValue(GeometryProperty, value);
        }

        public static Geometry GetGeometry(DependencyObject element)
        {
            return (Geometry)element.GetValue(GeometryProperty);
        }

        /// <summary>
        /// Registered with no explicit default, so GetShowIcon returns null for an element that
        /// never set an image.
        /// </summary>
        public static readonly DependencyProperty ShowIconProperty =
            DependencyProperty.RegisterAttached("ShowIcon", typeof(ImageSource), typeof(IconElement), new PropertyMetadata());

        public static ImageSource GetShowIcon(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(ShowIconProperty);
        }

        public static void SetShowIcon(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(ShowIconProperty, value);
        }

        /// <summary>
        /// NaN is the value WPF uses for automatic width, so a template that binds this to a
        /// FrameworkElement's Width leaves the size to layout until a number is set.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.RegisterAttached("Width", typeof(double), typeof(IconElement), new PropertyMetadata(double.NaN));

        public static void SetWidth(DependencyObject element, double value)
        {
            element.SetValue(WidthProperty, value);
        }
        public static double GetWidth(DependencyObject element)
        {
            return (double)element.GetValue(WidthProperty);
        }

        /// <summary>
        /// Same NaN default as Width, meaning auto height when bound to an element's Height.
        /// </summary>
        public static readonly DependencyProperty HeightProperty = DependencyProperty.RegisterAttached("Height", typeof(double), typeof(IconElement), new PropertyMetadata(double.NaN));

        public static void SetHeight(DependencyObject element, double value)
        {
            element.SetValue(HeightProperty, value);
        }

        public static double GetHeight(DependencyObject element)
        {
            return (double)element.GetValue(HeightProperty);
        }

        /// <summary>
        /// A null default brush lets a template fall back to another foreground when this one is
        /// unset.
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.RegisterAttached("Foreground", typeof(Brush), typeof(IconElement), new PropertyMetadata(default(Brush)));

        public static void SetForeground(DependencyObject element, Brush value)
        {
            element.SetValue(ForegroundProperty, value);
        }

        public static Brush GetForeground(DependencyObject element)
        {
            return (Brush)element.GetValue(ForegroundProperty);
        }

        /// <summary>
        /// FrameworkPropertyMetadataOptions.Inherits makes a value set on an ancestor visible to
        /// every descendant that does not set its own, unlike the other properties here.
        /// </summary>
        public static readonly DependencyProperty ImageMarginProperty = DependencyProperty.RegisterAttached(
            "ImageMargin", typeof(Thickness), typeof(IconElement), new FrameworkPropertyMetadata(default(Thickness), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetImageMargin(DependencyObject element, Thickness value)
        {
            element.SetValue(ImageMarginProperty, value);
        }
        public static Thickness GetImageMargin(DependencyObject element)
        {
            return (Thickness)element.GetValue(ImageMarginProperty);
        }

        /// <summary>
        /// Defaults to Center, so an icon is centred horizontally unless told otherwise.
        /// </summary>
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.RegisterAttached(
            nameof(HorizontalAlignment), typeof(HorizontalAlignment), typeof(IconElement), new PropertyMetadata(HorizontalAlignment.Center));

        public static void SetHorizontalAlignment(DependencyObject element, HorizontalAlignment value)
        {
            element.SetValue(HorizontalAlignmentProperty, value);
        }

        public static HorizontalAlignment GetHorizontalAlignment(DependencyObject element)
        {
            return (HorizontalAlignment)element.GetValue(HorizontalAlignmentProperty);
        }

        public static readonly DependencyProperty VerticalAlignmentProperty = DependencyProperty.RegisterAttached(
            nameof(VerticalAlignment), typeof(VerticalAlignment), typeof(IconElement), new PropertyMetadata(VerticalAlignment.Center));

        public static void SetVerticalAlignment(DependencyObject element, VerticalAlignment value)
        {
            element.SetValue(VerticalAlignmentProperty, value);
        }

        public static VerticalAlignment GetVerticalAlignment(DependencyObject element)
        {
            return (VerticalAlignment)element.GetValue(VerticalAlignmentProperty);
        }

        /// <summary>
        /// The registered name is "IconText", and XAML resolves the property through
        /// GetIconText/SetIconText, which use this field.
        /// </summary>
        public static readonly DependencyProperty IconTextProoerty =
            DependencyProperty.RegisterAttached("IconText", typeof(string), typeof(IconElement), new PropertyMetadata());

        public static string GetIconText(DependencyObject obj)
        {
            return (string)obj.GetValue(IconTextProoerty);
        }

        public static void SetIconText(DependencyObject obj, string value)
        {
            obj.SetValue(IconTextProoerty, value);
        }

        /// <summary>
        /// The cast to double matches the registered type; the icon text defaults to size 14.
        /// </summary>
        public static readonly DependencyProperty FontSizeProperty =
            DependencyProperty.RegisterAttached("FontSize", typeof(double), typeof(IconElement), new PropertyMetadata((double)14));

        public static double GetFontSize(DependencyObject obj)
        {
            return (double)obj.GetValue(FontSizeProperty);
        }

        public static void SetFontSize(DependencyObject obj, double value)
        {
            obj.SetValue(FontSizeProperty, value);
        }

        #endregion
    }
}
