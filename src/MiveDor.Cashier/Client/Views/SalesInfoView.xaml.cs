/*
 * Code-behind for the SalesInfoView user control: the constructor only calls InitializeComponent
 * to build it from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// SalesInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class SalesInfoView : UserControl
    {
        public SalesInfoView()
        {
            InitializeComponent();
        }
    }
}
