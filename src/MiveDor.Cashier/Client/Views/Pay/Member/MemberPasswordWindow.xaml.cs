/*
 * Code-behind for a password window derived from XWindow; construction only loads its XAML
 * content.
 */
using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Member
{
    /// <summary>
    /// MemberPasswordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MemberPasswordWindow : XWindow
    {
        public MemberPasswordWindow()
        {
            InitializeComponent();
        }
    }
}
