/*
 * Password-change form whose three input controls each wrap a PasswordBox named pwdCiphertext. On
 * load the inputs are emptied and the first one is focused. Enter moves focus from old to new to
 * repeat password and then submits the three values to SettingViewModel. Escape or the cancel
 * button publishes UnLoadSubContentEvent to close the sub-content.
 */
using Prism.Events;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.UI.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ModifyPwdView.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyPwdView : UserControl
    {
        public ModifyPwdView()
        {
            InitializeComponent();
            DataContext = GlobalContainer.Resolve<SettingViewModel>();
            KeyDown += ModifyPwdView_KeyDown;
            Loaded += ModifyPwdView_Loaded;
        }

      

        private void ModifyPwdView_Loaded(object sender, RoutedEventArgs e)
        {
            (oldPwd.FindName("pwdCiphertext") as PasswordBox).Focus();
            // Clearing on every Loaded means a reopened form never shows the previous attempt's
            // text.
            oldPwd.Password = "";
            newPwd.Password = "";
            repeatPwd.Password ="";
        }

        private void ModifyPwdView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Focus is tested on the inner PasswordBox rather than on the wrapper control,
                // because the inner box is the element that was given focus.
                if ((oldPwd.FindName("pwdCiphertext") as PasswordBox).IsFocused)
                {
                    (newPwd.FindName("pwdCiphertext") as PasswordBox).Focus();
                }
                else if ((newPwd.FindName("pwdCiphertext") as PasswordBox).IsFocused)
                {
                    (repeatPwd.FindName("pwdCiphertext") as PasswordBox).Focus();
                }
                else
                {
                    // Any other focus, including the repeat box or a button, submits the form.
                    ModifyPwd("");
                }
            }
            else if (e.Key == Key.Escape)
            {
                Cancle();
            }
        }

        private void oldPwd_GotFocus(object sender, RoutedEventArgs e)
        {
          
        }

        private void newPwd_GotFocus(object sender, RoutedEventArgs e)
        {
          
        }

        private void repeatPwd_GotFocus(object sender, RoutedEventArgs e)
        {
           
        }

        private void ModifyPwd(string s)
        {
            // Tuple order is old, new, repeat; this method does no checks itself and leaves
            // everything to SubmitNewPwd.
            GlobalContainer.Resolve<SettingViewModel>().SubmitNewPwd(Tuple.Create(oldPwd.Password, newPwd.Password, repeatPwd.Password));
        }
        private void Cancle()
        {
            // Published with a null payload, so the event acts as a bare signal.
            GlobalContainer.Resolve<IEventAggregator>().GetEvent<UnLoadSubContentEvent>().Publish(null);
        }
        private void cancle_Click(object sender, RoutedEventArgs e)
        {
            Cancle();
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            ModifyPwd("");
        }
       
    }
}
