using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// MemberCardPayView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberCardPayView : UserControl
    {
        public MemberCardPayView()
        {
            InitializeComponent();
        }
    }
}
