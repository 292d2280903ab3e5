/*
 * Account card control that keeps one user's info and login token, both given at construction, and
 * raises LoginEvent with that pair when the card receives a left mouse button release or when
 * Login_Click handles a Click. Both handlers pass identical arguments, so a subscriber cannot tell
 * which gesture fired. With no subscriber attached, the null-conditional invoke makes both
 * gestures do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MiveDor.Cashier.Common.Model;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// 多账号登录时的一个账号卡片，点选后以该账号登录
    /// </summary>
    public partial class MultiAccountView : UserControl
    {
        /// <summary>
        /// Kept private; the only way it leaves the control is as the second LoginEvent argument.
        /// </summary>
        private readonly string _loginToken;

        public MultiAccountView(LoginResultData_UserInfo userInfo, string loginToken)
        {
            UserInfo = userInfo;
            _loginToken = loginToken;
            InitializeComponent();
        }

        /// <summary>
        /// 账号
        /// </summary>
        public LoginResultData_UserInfo UserInfo { get; }

        /// <summary>
        /// 选择以该账号登录
        /// </summary>
        public event Action<LoginResultData_UserInfo, string> LoginEvent;

        private void Account_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            LoginEvent?.Invoke(UserInfo, _loginToken);
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {
            LoginEvent?.Invoke(UserInfo, _loginToken);
        }
    }
}
