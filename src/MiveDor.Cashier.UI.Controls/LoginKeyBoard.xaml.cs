/*
 * Collects login input from on-screen buttons and submits it through a bindable command. The
 * button named "okBtn" runs LoginCommand with the current KeyContent. Any other button sends its
 * label to whichever TextBox holds keyboard focus, or appends it to KeyContent when none does.
 * KeyBoardBackground raises PropertyChanged for bindings, and the OK button colour defaults to a
 * fixed blue brush.
 */
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.UI.Resource.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// LoginKeyBoard.xaml 的交互逻辑
    /// </summary>
    public partial class LoginKeyBoard : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        #region VM
        private Brush keyBoardBackground;
        #endregion
        public static readonly DependencyProperty LoginCommandProperty =
            DependencyProperty.Register("LoginCommand", typeof(ICommand), typeof(LoginKeyBoard), new PropertyMetadata(null));

        public static readonly DependencyProperty KeyContentProperty =
            DependencyProperty.Register("KeyContent", typeof(string), typeof(LoginKeyBoard), new PropertyMetadata(""));

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public Brush KeyBoardBackground
        {
            get { return keyBoardBackground; }
            // The event is raised with the literal name "KeyBoardBackground", so renaming the
            // property also means updating this string.
            set { keyBoardBackground = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("KeyBoardBackground")); }
        }

        private Brush okButtonBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#019BFE"));
        public Brush OkButtonBackground
        {
            get { return okButtonBackground; }
            // Unlike KeyBoardBackground, setting this raises no PropertyChanged, so an existing
            // binding keeps the brush it first read.
            set { this.okButtonBackground = value; }
        }


        public ICommand LoginCommand
        {
            get { return (ICommand)GetValue(LoginCommandProperty); }
            set { SetValue(LoginCommandProperty, value); }
        }

        public string KeyContent
        {
            get { return (string)GetValue(KeyContentProperty); }
            set { SetValue(KeyContentProperty, value); }
        }

        public LoginKeyBoard()
        {
            InitializeComponent();
            KeyDown += LoginKeyBoard_KeyDown;
        }

        private void LoginKeyBoard_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;

            // The OK button is recognised by its Name, not its label. Its text can therefore
            // change freely, but renaming it in XAML breaks submission.
            if (btn.Name == "okBtn")
            {
                LoginCommand?.Execute(KeyContent);
                return;
            }
            string val = btn.Content.ToString();
            // A focused TextBox takes the character through
            // CustomKeyboardHelper.InsertTextToTextBox. KeyContent only grows when no TextBox has
            // focus, so the two paths never both receive the same click.
            if (Keyboard.FocusedElement is TextBox txt)
            {
                CustomKeyboardHelper.InsertTextToTextBox(txt, val);
            }
            else
            {
                KeyContent += val;
            }
        }
    }
}
