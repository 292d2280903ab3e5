/*
 * Code-behind for the member login view; once the control is loaded it moves keyboard focus to the
 * search text box so typing can start without a click.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.MemberView.New.RegisterLogin
{
    /// <summary>
    /// LoginMemberView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginMemberView : UserControl
    {
        public LoginMemberView()
        {
            InitializeComponent();
            this.Loaded += LoginMemberView_Loaded;
        }

        private void LoginMemberView_Loaded(object sender, RoutedEventArgs e)
        {
            this.SearchTextBox.Focus();
        }
    }
}
