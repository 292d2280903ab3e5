/*
 * Code-behind for the OrderListView user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Order
{
    /// <summary>
    /// OrderListView.xaml 的交互逻辑
    /// </summary>
    public partial class OrderListView : UserControl
    {
        public OrderListView()
        {
            InitializeComponent();
        }
    }
}
