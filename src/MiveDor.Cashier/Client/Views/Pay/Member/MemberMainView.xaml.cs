/*
 * Code-behind for the MemberMainView user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Member
{
    /// <summary>
    /// MemberMainView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberMainView : UserControl
    {
        public MemberMainView()
        {
            InitializeComponent();
        }
    }
}
