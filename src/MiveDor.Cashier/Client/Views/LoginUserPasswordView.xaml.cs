/*
 * Code-behind for a UserControl with no logic; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// LoginUserPasswordView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginUserPasswordView : UserControl
    {
        public LoginUserPasswordView()
        {
            InitializeComponent();
        }
    }
}
