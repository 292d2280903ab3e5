/*
 * Code-behind for the PointExchangeOrderListView user control: the constructor only calls
 * InitializeComponent, building the control from its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PointExchangeOrderListView.xaml 的交互逻辑
    /// </summary>
    public partial class PointExchangeOrderListView : UserControl
    {
        public PointExchangeOrderListView()
        {
            InitializeComponent();
        }
    }
}
