/*
 * Code-behind for the ScanMainView user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Scan
{
    /// <summary>
    /// ScanMainView.xaml 的交互逻辑
    /// </summary>
    public partial class ScanMainView : UserControl
    {
        public ScanMainView()
        {
            InitializeComponent();
        }
    }
}
