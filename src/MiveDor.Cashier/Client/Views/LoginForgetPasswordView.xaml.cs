/*
 * Drives the look of a password-reset form whose fields are a phone box, a verification-code box
 * and two password boxes. Each field's border switches to a highlight brush on focus and back to
 * the resting brush on blur, and the phone and password fields also show their clear button only
 * while focused. The code-behind keeps no state of its own; it only reads and writes the named
 * controls from the XAML. A phone-number check runs when the mouse is pressed on a button, before
 * that button can act.
 */
using HandyControl.Controls;
using MiveDor.Cashier.Common.Toast;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// LoginForgetPasswordView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginForgetPasswordView : UserControl
    {
        public LoginForgetPasswordView()
        {
            InitializeComponent();
            // Sets the resting brush up front so every border matches its unfocused look before
            // any focus event has fired.
            this.bdVerifyCode.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D0D9E8"));
            this.txtPhone.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D0D9E8"));
            this.bdPswBox.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D0D9E8"));
            this.bdconfirmPswBox.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D0D9E8"));
        }

        /// <summary>
        /// Marking the event handled in the preview phase disables cut, copy and paste on whatever
        /// control this is wired to, so its value can only be typed in; other commands pass through
        /// untouched.
        /// </summary>
        private void MyPasswordBox_PreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Paste)
            {
                e.CanExecute = false;
                e.Handled = true;
            }
        }

        private void btnPhone_Click(object sender, RoutedEventArgs e)
        {
            this.txtPhone.Text = string.Empty;
        }

        private void btnPwd_Click(object sender, RoutedEventArgs e)
        {
            this.pswBox.Clear();
        }

        private void btnConfirmPwd_Click(object sender, RoutedEventArgs e)
        {
            this.confirmPswBox.Clear();
        }

        private void txtPhone_GotFocus(object sender, RoutedEventArgs e)
        {
            this.txtPhone.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#006FFF"));
            this.btnPhone.Visibility = Visibility.Visible;
        }

        private void txtPhone_LostFocus(object sender, RoutedEventArgs e)
        {
            this.txtPhone.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D0D9E8"));
            // Hidden, unlike Collapsed, keeps the button's layout space, so the field does not
            // shift as focus comes and goes.
            this.btnPhone.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// The verification-code field gets only a border highlight and has no clear button.
        /// </summary>
        private void txtVerifyCode_GotFocus(object sender, RoutedEventArgs e)
        {
            this.bdVerifyCode.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#006FFF"));
        }

        private void txtVerifyCode_LostFocus(object sender, RoutedEventArgs e)
        {
            this.bdVerifyCode.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D0D9E8"));
        }

        private void pswBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.bdPswBox.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#006FFF"));
            this.btnPwd.Visibility = Visibility.Visible;
        }

        private void pswBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.bdPswBox.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D0D9E8"));
            this.btnPwd.Visibility = Visibility.Hidden;
        }

        private void confirmPswBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.bdconfirmPswBox.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#006FFF"));
            this.btnConfirmPwd.Visibility = Visibility.Visible;
        }

        private void confirmPswBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.bdconfirmPswBox.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D0D9E8"));
            this.btnConfirmPwd.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Runs in the tunneling phase; setting Handled here keeps the press from reaching the
        /// button's own mouse handling, so the click does not happen and a toast asks for a valid
        /// phone number instead.
        /// </summary>
        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!Infrastructure.Helper.ValidatorHelper.IsMobile(this.txtPhone.Text))
            {
                e.Handled = true;
                Toast.Show("请输入正确的手机号！", MessageBoxImage.None);
            }
        }
    }
}
