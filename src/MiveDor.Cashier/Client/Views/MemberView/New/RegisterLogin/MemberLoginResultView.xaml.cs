/*
 * Code-behind for a UserControl that holds no logic of its own; the constructor only loads its
 * XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.MemberView.New.RegisterLogin
{
    /// <summary>
    /// MemberLoginResultView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberLoginResultView : UserControl
    {
        public MemberLoginResultView()
        {
            InitializeComponent();
        }
    }
}
