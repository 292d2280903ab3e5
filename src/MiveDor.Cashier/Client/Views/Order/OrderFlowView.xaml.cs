/*
 * Code-behind for the OrderFlowView user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Order
{
    /// <summary>
    /// OrderFlowView.xaml 的交互逻辑
    /// </summary>
    public partial class OrderFlowView : UserControl
    {
        public OrderFlowView()
        {
            InitializeComponent();
        }
    }
}
