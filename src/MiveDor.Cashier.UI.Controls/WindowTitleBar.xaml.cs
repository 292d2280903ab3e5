/*
 * Provides a title bar control with bindable title, corner radius, logo visibility and
 * close-button visibility. Its close button closes the hosting window only when the data context
 * has no CloseWindowCommand property.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;


namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 默认是CustomWindow样式的标题栏。用于XWindow样式的，请用WindowTitleBar样式替换。
    /// </summary>
    public partial class WindowTitleBar : UserControl
    {
        #region DependencyProperty

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(WindowTitleBar));

        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(WindowTitleBar));

        public static readonly DependencyProperty ShowLogoProperty =
            DependencyProperty.Register(nameof(ShowLogo), typeof(bool), typeof(WindowTitleBar), new PropertyMetadata(false));

        /// <summary>
        /// Backs ShowCloser under that registered name and defaults to true.
        /// </summary>
        public static readonly DependencyProperty IsCloseableProperty =
            DependencyProperty.Register(nameof(ShowCloser), typeof(bool), typeof(WindowTitleBar), new PropertyMetadata(true));

        #endregion

        #region Public Property

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public bool ShowLogo
        {
            get
            {
                return (bool)GetValue(ShowLogoProperty);
            }
            set
            {
                SetValue(ShowLogoProperty, value);
            }
        }

        public bool ShowCloser
        {
            get
            {
                return (bool)GetValue(IsCloseableProperty);
            }
            set
            {
                SetValue(IsCloseableProperty, value);
            }
        }

        #endregion

        #region Constructors

        public WindowTitleBar()
        {
            InitializeComponent();
        }

        #endregion
        #region Event Method

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Type.GetProperty finds only a public property named CloseWindowCommand. When the
            // data context has one, as IconMessageWindow does by being its own DataContext, this
            // handler closes nothing. When DataContext is null or lacks that property, the hosting
            // window is closed.
            var hasCloseCommand = DataContext != null && DataContext.GetType().GetProperty("CloseWindowCommand") != null;
            if (!hasCloseCommand)
            {
                // GetWindow returns null when the bar is not inside a window, and the
                // null-conditional call then does nothing.
                var window = Window.GetWindow(this);
                window?.Close();
            }
        }

        #endregion

        #region Privates

        #endregion
    }
}
