/*
 * Builds an input box that shows a watermark over either a text box or a password box, and a clear
 * button once content exists. Whether the watermark and the clear button are visible is decided
 * from WateContent on load, on losing focus, on each text change and in the password callback. The
 * focus handlers keep IsCurInputText recording whether an inner input is active. Which inner box
 * receives focus follows TextBoxVisibility, which defaults to Visible, while PasswordBoxVisibility
 * defaults to Collapsed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// WateText.xaml 的交互逻辑
    /// </summary>
    public partial class WateText : UserControl
    {
        public ImageSource WateTextIco
        {
            get { return (ImageSource)GetValue(WateTextIcoProperty); }
            set { SetValue(WateTextIcoProperty, value); }
        }

        public ImageSource WateTextDel
        {
            get { return (ImageSource)GetValue(WateTextDelProperty); }
            set { SetValue(WateTextDelProperty, value); }
        }

        public static readonly DependencyProperty WateTextIcoProperty =
            DependencyProperty.Register(nameof(WateTextIco), typeof(ImageSource), typeof(WateText), new PropertyMetadata(null));

        public static readonly DependencyProperty WateTextDelProperty =
            DependencyProperty.Register(nameof(WateTextDel), typeof(ImageSource), typeof(WateText), new PropertyMetadata(null));

        public string WateContent
        {
            get { return (string)GetValue(WateContentProperty); }
            set { SetValue(WateContentProperty, value); }
        }

        public string WateMarkContent
        {
            get { return (string)GetValue(WateMarkContentProperty); }
            set { SetValue(WateMarkContentProperty, value); }
        }

        public static readonly DependencyProperty WateContentProperty = DependencyProperty.Register(nameof(WateContent), typeof(string), typeof(WateText), new PropertyMetadata(""));
        public static readonly DependencyProperty WateMarkContentProperty = DependencyProperty.Register(nameof(WateMarkContent), typeof(string), typeof(WateText), new PropertyMetadata(""));

        public string PasswordHint
        {
            get { return (string)GetValue(PasswordHintProperty); }
            set { SetValue(PasswordHintProperty, value); }
        }

        /// <summary>
        /// The registered default is the same hint text that Password_PasswordChanged restores
        /// whenever WateContent becomes blank.
        /// </summary>
        public static readonly DependencyProperty PasswordHintProperty=
            DependencyProperty.Register(nameof(PasswordHint), typeof(string), typeof(WateText), new PropertyMetadata("请输入密码"));

        public Visibility TextBoxVisibility
        {
            get { return (Visibility)GetValue(TextBoxVisibilityProperty); }
            set { SetValue(TextBoxVisibilityProperty, value); }
        }

        public static readonly DependencyProperty TextBoxVisibilityProperty =
            DependencyProperty.Register(nameof(TextBoxVisibility), typeof(Visibility), typeof(WateText), new PropertyMetadata(Visibility.Visible));



        public Visibility PasswordBoxVisibility
        {
            get { return (Visibility)GetValue(PasswordBoxVisibilityProperty); }
            set { SetValue(PasswordBoxVisibilityProperty, value); }
        }

        public static readonly DependencyProperty PasswordBoxVisibilityProperty =
            DependencyProperty.Register(nameof(PasswordBoxVisibility), typeof(Visibility), typeof(WateText), new PropertyMetadata(Visibility.Collapsed));



        public int Flag
        {
            get { return (int)GetValue(FlagProperty); }
            set { SetValue(FlagProperty, value); }
        }

        public static readonly DependencyProperty FlagProperty =
            DependencyProperty.Register(nameof(Flag),typeof(int),typeof(WateText),new PropertyMetadata(0));

        /// <summary>
        /// Set to true on each inner GotFocus and by the clear button, and to false on each inner
        /// LostFocus.
        /// </summary>
        public bool IsCurInputText { set; get; } =false;

        public WateText()
        {
            InitializeComponent();
            this.Loaded += WateText_Loaded;
            this.GotFocus += WateText_GotFocus;
            this.LostFocus += WateText_LostFocus;
            // The password box reports changes through this callback rather than a routed event,
            // so it is assigned once here, after InitializeComponent has created HintPassword.
            HintPassword.PasswordCharChangedAction = Password_PasswordChanged;
        }

        /// <summary>
        /// LostFocus bubbles, so this also runs when focus leaves an inner box for another element
        /// inside the control; it only ever shows the watermark and leaves visibility unchanged
        /// when content exists.
        /// </summary>
        private void WateText_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.WateContent))
            {
                tbWate.Visibility = Visibility.Visible;
                ClearBtn.Visibility = Visibility.Collapsed;
            }
           
        }

        private void WateText_GotFocus(object sender, RoutedEventArgs e)
        {
            // GotFocus also bubbles from the inner boxes. Only TextBoxVisibility is checked, so
            // when it is anything but Visible, focus goes to the password box regardless of
            // PasswordBoxVisibility.
            if(TextBoxVisibility== Visibility.Visible)
            {
                textBox.Focus();
            }
            else
            {
                HintPassword.Focus();
            }
        }

        private void WateText_Loaded(object sender, RoutedEventArgs e)
        {
            // Same check as the LostFocus handler, so a control created with empty content starts
            // with the watermark shown and no clear button.
            if (string.IsNullOrEmpty(this.WateContent))
            {
                tbWate.Visibility = Visibility.Visible;
                ClearBtn.Visibility = Visibility.Collapsed;
            }
        }

        #region 监听输入内容改变

        /// <summary>
        /// Hides the watermark as soon as a key is pressed, before the text changes; Backspace on
        /// empty content is the one key that leaves it shown.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (string.IsNullOrEmpty(this.WateContent))
            {
                if (e.Key == Key.Back)
                {
                    return;
                }
               
            
            }
            tbWate.Visibility = Visibility.Collapsed;

        }

        private void password_PreviewKeyDown(object sender, KeyEventArgs e)
        {


        }
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace-only content counts as empty here: for example, "  " shows the watermark
            // and hides the clear button, whereas the load and lost-focus checks treat it as
            // content.
            if (string.IsNullOrWhiteSpace(WateContent)) {             
                tbWate.Visibility = Visibility.Visible;
                ClearBtn.Visibility = Visibility.Collapsed;
            }
            else
            {
                tbWate.Visibility = Visibility.Collapsed;
                ClearBtn.Visibility = Visibility.Visible;
            }
            
        }

        /// <summary>
        /// Same rule as the text handler, plus blanking PasswordHint while content exists and
        /// restoring the default hint once the content is blank.
        /// </summary>
        private void Password_PasswordChanged()
        {

            if (string.IsNullOrWhiteSpace(WateContent))
            {
                tbWate.Visibility = Visibility.Visible;
                ClearBtn.Visibility = Visibility.Collapsed;
                PasswordHint = "请输入密码";
            }
            else
            {
                tbWate.Visibility = Visibility.Collapsed;
                ClearBtn.Visibility = Visibility.Visible;
                PasswordHint ="";
            }
        }
        /// <summary>
        /// The flag is set directly rather than left to TextBox_GotFocus, because that handler does
        /// not run again if the text box already holds focus.
        /// </summary>
        private void ClearBtn_Click(object sender, RoutedEventArgs e)
        {
            WateContent="";
            IsCurInputText = true;
            textBox.Focus();
        }

        /// <summary>
        /// Selects all existing text so that the next keystroke replaces the whole value instead of
        /// inserting into it.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            IsCurInputText = true;
            textBox.SelectAll();
            textBox.Focus();
        }
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            IsCurInputText = false;
        }

        private void HintPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            IsCurInputText = true;
        }

        private void HintPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            IsCurInputText = false;
        }
        #endregion
    }
}
