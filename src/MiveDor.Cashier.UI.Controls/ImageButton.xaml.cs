/*
 * A clickable icon that turns a short emoji name into an image path. Setting ImageSource triggers
 * OnImageSourceChanged, which looks the name up in the static Picture table. When the name is
 * found, the matching pack URI is written into Image for the XAML to display. A mouse press on the
 * root element runs SelectedCommand with the control itself as the parameter.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// ImageButton.xaml 的交互逻辑
    /// </summary>
    public partial class ImageButton : UserControl
    {
        #region ctor

        public ImageButton()
        {
            InitializeComponent();
        }
        #endregion

        public static readonly DependencyProperty SelectedCommandProperty = DependencyProperty.Register("SelectedCommand", typeof(ICommand), typeof(ImageButton), new PropertyMetadata(null));
        public ICommand SelectedCommand
        {
            get { return (ICommand)GetValue(SelectedCommandProperty); }
            set { this.SetValue(SelectedCommandProperty, value); }
        }

        private static Dictionary<string, string> Picture = new Dictionary<string, string>()
        {
            { "🆕",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/🆕@2x.png"},
            { "💥",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/💥@2x.png"},
            { "🎉",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/🎉@2x.png"},
            { "⚡️",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/⚡️@2x.png"},
            { "👀",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/👀@2x.png"},
            { "✨",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/✨@2x.png"},
            { "👑",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/👑@2x.png"},
            { "👍",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/👍@2x.png"},
            { "⭐️",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/⭐️@2x.png"},
            { "🏆",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/🏆@2x.png"},
            { "🔥",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/🔥@2x.png"},
            { "❤️",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/❤️@2x.png"},
            { "💎",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/💎@2x.png"},
            { "🐟",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/🐟@2x.png"},
            { "🍞",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/🍞@2x.png"},
            { "🍎",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/🍎@2x.png"},
            { "🦐",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/🦐@2x.png"},
            { "🍫",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/🍫@2x.png"},
            { "🥬",$"pack://application:,,,/MiveDor.Cashier.UI;component/Images/Setting/Icon/🥬@2x.png"},
        };

        /// <summary>
        /// No default value, so Image stays unset until a known key is assigned.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(string), typeof(ImageButton), new PropertyMetadata(new PropertyChangedCallback(OnImageSourceChanged)));

        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { this.SetValue(ImageSourceProperty, value); }
        }

        /// <summary>
        /// Holds the resolved pack URI string, written by InitImage whenever ImageSource names a
        /// known key.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(string), typeof(ImageButton));

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { this.SetValue(ImageProperty, value); }
        }

        private static void OnImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ImageButton;
            control.InitImage();
        }

        /// <summary>
        /// Empty, null or unknown names leave Image as it was, so switching from a known key to an
        /// unknown one keeps showing the previous icon. Matching is an exact ordinal string
        /// comparison, so an emoji typed with a different code point sequence, such as with or
        /// without a variation selector, may not find its entry.
        /// </summary>
        private void InitImage()
        {
            if (!string.IsNullOrEmpty(ImageSource))
            {
                if (Picture.ContainsKey(ImageSource))
                {
                    Image = Picture[ImageSource];
                }
            }
        }

        /// <summary>
        /// The control itself is the command parameter, so one shared command can tell which icon
        /// was pressed. Marking the event handled stops the press from bubbling to parent elements;
        /// with no SelectedCommand the press is simply swallowed.
        /// </summary>
        private void root_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SelectedCommand?.Execute(this);
            e.Handled = true;
        }
    }
}
