/*
 * Code-behind for the OrderFilterView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Order
{
    /// <summary>
    /// OrderFilterView.xaml 的交互逻辑
    /// </summary>
    public partial class OrderFilterView : UserControl
    {
        public OrderFilterView()
        {
            InitializeComponent();
        }
    }
}
