/*
 * Modal confirm/cancel window whose title, body, three tip lines, button labels and confirm-button
 * brush are dependency properties the caller sets before showing it. The two click handlers only
 * set DialogResult, which for a window opened with ShowDialog also closes it and becomes
 * ShowDialog's return value.
 */
using System.Windows;
using System.Windows.Media;

namespace Product.Controls.Controls
{
    /// <summary>
    /// Confirm/cancel message box. The caller sets the texts, then ShowDialog returns true for
    /// confirm, false for cancel and null when the window is closed otherwise.
    /// </summary>
    public partial class ShowMessageDialog : Window
    {
        /// <summary>
        /// Title and body default to null, so one the caller leaves unset shows no text.
        /// </summary>
        public static readonly DependencyProperty CustomTitleProperty =
            DependencyProperty.Register(nameof(CustomTitle), typeof(string), typeof(ShowMessageDialog), new PropertyMetadata(null));
        public string CustomTitle
        {
            get { return (string)GetValue(CustomTitleProperty); }
            set { SetValue(CustomTitleProperty, value); }
        }

        public static readonly DependencyProperty CustomTextProperty =
            DependencyProperty.Register(nameof(CustomText), typeof(string), typeof(ShowMessageDialog), new PropertyMetadata(null));
        public string CustomText
        {
            get { return (string)GetValue(CustomTextProperty); }
            set { SetValue(CustomTextProperty, value); }
        }

        /// <summary>
        /// TipText1 and TipText2 have no visibility switch of their own; only TipText3 does.
        /// </summary>
        public static readonly DependencyProperty TipText1Property =
            DependencyProperty.Register(nameof(TipText1), typeof(string), typeof(ShowMessageDialog), new PropertyMetadata(null));
        public string TipText1
        {
            get { return (string)GetValue(TipText1Property); }
            set { SetValue(TipText1Property, value); }
        }

        public static readonly DependencyProperty TipText2Property =
            DependencyProperty.Register(nameof(TipText2), typeof(string), typeof(ShowMessageDialog), new PropertyMetadata(null));
        public string TipText2
        {
            get { return (string)GetValue(TipText2Property); }
            set { SetValue(TipText2Property, value); }
        }

        public static readonly DependencyProperty TipText3Property =
            DependencyProperty.Register(nameof(TipText3), typeof(string), typeof(ShowMessageDialog), new PropertyMetadata(null));
        public string TipText3
        {
            get { return (string)GetValue(TipText3Property); }
            set { SetValue(TipText3Property, value); }
        }

        /// <summary>
        /// TipText3 is hidden unless the caller shows it.
        /// </summary>
        public static readonly DependencyProperty TipTxt3TextVisVisibilityProperty =
            DependencyProperty.Register(nameof(TipTxt3TextVisVisibility), typeof(Visibility), typeof(ShowMessageDialog), new PropertyMetadata(Visibility.Collapsed));
        public Visibility TipTxt3TextVisVisibility
        {
            get { return (Visibility)GetValue(TipTxt3TextVisVisibilityProperty); }
            set { SetValue(TipTxt3TextVisVisibilityProperty, value); }
        }

        /// <summary>
        /// The line of the three tip texts.
        /// </summary>
        public static readonly DependencyProperty SpVisibilityProperty =
            DependencyProperty.Register(nameof(SpVisibility), typeof(Visibility), typeof(ShowMessageDialog), new PropertyMetadata(Visibility.Visible));
        public Visibility SpVisibility
        {
            get { return (Visibility)GetValue(SpVisibilityProperty); }
            set { SetValue(SpVisibilityProperty, value); }
        }

        /// <summary>
        /// The button labels default to Chinese for "OK" and "Cancel"; set these properties to
        /// relabel the buttons.
        /// </summary>
        public static readonly DependencyProperty ConfirmTextProperty =
            DependencyProperty.Register(nameof(ConfirmText), typeof(string), typeof(ShowMessageDialog), new PropertyMetadata("确定"));
        public string ConfirmText
        {
            get { return (string)GetValue(ConfirmTextProperty); }
            set { SetValue(ConfirmTextProperty, value); }
        }

        public static readonly DependencyProperty CancelTextProperty =
            DependencyProperty.Register(nameof(CancelText), typeof(string), typeof(ShowMessageDialog), new PropertyMetadata("取消"));
        public string CancelText
        {
            get { return (string)GetValue(CancelTextProperty); }
            set { SetValue(CancelTextProperty, value); }
        }

        /// <summary>
        /// Null by default; assign a brush to recolour the confirm button for a single dialog.
        /// </summary>
        public static readonly DependencyProperty ConfirmButtonBackgroundProperty =
            DependencyProperty.Register(nameof(ConfirmButtonBackground), typeof(Brush), typeof(ShowMessageDialog), new PropertyMetadata(null));
        public Brush ConfirmButtonBackground
        {
            get { return (Brush)GetValue(ConfirmButtonBackgroundProperty); }
            set { SetValue(ConfirmButtonBackgroundProperty, value); }
        }

        public ShowMessageDialog()
        {
            InitializeComponent();
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it; on a window
            // opened with Show, it throws InvalidOperationException.
            this.DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog hands this false back to the caller as the cancel result.
            this.DialogResult = false;
        }
    }
}
