/*
 * Code-behind for the PriceAdjustingListView user control: the constructor only calls
 * InitializeComponent, building the control from its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PriceAdjustingListView.xaml 的交互逻辑
    /// </summary>
    public partial class PriceAdjustingListView : UserControl
    {
        public PriceAdjustingListView()
        {
            InitializeComponent();
        }
    }
}
