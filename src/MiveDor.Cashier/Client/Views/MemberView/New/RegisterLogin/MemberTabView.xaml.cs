/*
 * Code-behind for a UserControl with no logic of its own; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.MemberView.New.RegisterLogin
{
    /// <summary>
    /// MemberTabView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberTabView : UserControl
    {
        public MemberTabView()
        {
            InitializeComponent();
        }
    }
}
