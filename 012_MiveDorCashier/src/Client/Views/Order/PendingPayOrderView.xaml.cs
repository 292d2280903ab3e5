using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Order
{
    /// <summary>
    /// PendingPayOrderView.xaml 的交互逻辑
    /// </summary>
    public partial class PendingPayOrderView : UserControl
    {
        public PendingPayOrderView()
        {
            InitializeComponent();
        }
    }
}
