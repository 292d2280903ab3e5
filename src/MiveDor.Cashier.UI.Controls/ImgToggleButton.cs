using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// Toggle button that holds three images (checked, normal and disabled) as dependency
    /// properties. This class never reads them; they show only where a style or template binds
    /// them.
    /// </summary>
    public class ImgToggleButton : ToggleButton
    {
        /// <summary>
        /// Registered under the names as spelled here, lowercase first letter included, and XAML
        /// and bindings must use those exact names.
        /// </summary>
        public static readonly DependencyProperty checkedSourceProperty =
        DependencyProperty.Register("checkedSource", typeof(ImageSource), typeof(ImgToggleButton), new PropertyMetadata(null));

        public ImageSource checkedSource
        {
            get { return (ImageSource)GetValue(checkedSourceProperty); }
            set { SetValue(checkedSourceProperty, value); }
        }

        public static readonly DependencyProperty nomalSourceProperty =
            DependencyProperty.Register("nomalSource", typeof(ImageSource), typeof(ImgToggleButton), new PropertyMetadata(null));

        public ImageSource nomalSource
        {
            get { return (ImageSource)GetValue(nomalSourceProperty); }
            set { SetValue(nomalSourceProperty, value); }
        }

        public static readonly DependencyProperty unEnableourceSourceProperty =
            DependencyProperty.Register("unEnableourceSource", typeof(ImageSource), typeof(ImgToggleButton), new PropertyMetadata(null));

        public ImageSource unEnableourceSource
        {
            get { return (ImageSource)GetValue(unEnableourceSourceProperty); }
            set { SetValue(unEnableourceSourceProperty, value); }
        }
    }
}
