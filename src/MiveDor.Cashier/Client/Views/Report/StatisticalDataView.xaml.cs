/*
 * Code-behind for the StatisticalDataView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Report
{
    /// <summary>
    /// StatisticalDataView.xaml 的交互逻辑
    /// </summary>
    public partial class StatisticalDataView : UserControl
    {
        public StatisticalDataView()
        {
            InitializeComponent();
        }
    }
}
