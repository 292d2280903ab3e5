/*
 * Declares attached properties for a DataGrid's header look (corner radius, background, border
 * thickness) and a free string named DefaultGraph. Each property has a static Get/Set pair so XAML
 * styles and templates can set or bind it on any element. No logic runs when the values change;
 * they only hold data that templates read.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Product.Controls.Attach
{
    public class DataGridAttachProperties
    {
        #region - DataGridHeaderCornerRadius -
        /// <summary>
        /// Defaults to CornerRadius(0), so an element that never sets the property gets square
        /// header corners.
        /// </summary>
        public static readonly DependencyProperty DataGridHeaderCornerRadiusProperty
           = DependencyProperty.RegisterAttached("DataGridHeaderCornerRadius", typeof(CornerRadius), typeof(DataGridAttachProperties),
               new PropertyMetadata(new CornerRadius(0)));

        public static void SetDataGridHeaderCornerRadius(DependencyObject obj, CornerRadius value)
        {
            obj.SetValue(DataGridHeaderCornerRadiusProperty, value);
        }

        public static CornerRadius GetDataGridHeaderCornerRadius(DependencyObject obj)
        {
            return (CornerRadius)obj.GetValue(DataGridHeaderCornerRadiusProperty);
        }

        #endregion

        #region - DefaultGraph -
        // Using a DependencyProperty as the backing store for DefaultGraph.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DefaultGraphProperty =
            DependencyProperty.RegisterAttached("DefaultGraph", typeof(string), typeof(DataGridAttachProperties), new PropertyMetadata(null));

        /// <summary>
        /// DefaultGraph defaults to null, so GetDefaultGraph returns null until a value is set or
        /// bound.
        /// </summary>
        public static void SetDefaultGraph(DependencyObject obj, string value)
        {
            obj.SetValue(DefaultGraphProperty, value);
        }

        public static string GetDefaultGraph(DependencyObject obj)
        {
            return (string)obj.GetValue(DefaultGraphProperty);
        }


        #endregion

        #region - DataGridHeaderBackground -
        /// <summary>
        /// The default is the shared, frozen Brushes.White instance, so every element that is left
        /// unset reads the same object.
        /// </summary>
        public static readonly DependencyProperty DataGridHeaderBackgroundProperty
            = DependencyProperty.RegisterAttached("DataGridHeaderBackground", typeof(Brush), typeof(DataGridAttachProperties),
                new PropertyMetadata(Brushes.White));

        public static void SetDataGridHeaderBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(DataGridHeaderBackgroundProperty, value);
        }

        public static Brush GetDataGridHeaderBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(DataGridHeaderBackgroundProperty);
        }

        #endregion

        #region - DataGridHeaderBorderThickness -
        /// <summary>
        /// A zero Thickness default means no header border is drawn unless a style sets one.
        /// </summary>
        public static readonly DependencyProperty DataGridHeaderBorderThicknessProperty
           = DependencyProperty.RegisterAttached("DataGridHeaderBorderThickness", typeof(Thickness), typeof(DataGridAttachProperties),
               new PropertyMetadata(new Thickness(0)));

        public static void SetDataGridHeaderBorderThickness(DependencyObject obj, Thickness value)
        {
            obj.SetValue(DataGridHeaderBorderThicknessProperty, value);
        }

        /// <summary>
        /// The getter unboxes the stored value as Thickness, which holds because registration only
        /// accepts Thickness values.
        /// </summary>
        public static Thickness GetDataGridHeaderBorderThickness(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(DataGridHeaderBorderThicknessProperty);
        }
        #endregion
    }
}
