/*
 * Code-behind for the N7PendingView user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Scan
{
    /// <summary>
    /// N7PendingView.xaml 的交互逻辑
    /// </summary>
    public partial class N7PendingView : UserControl
    {
        public N7PendingView()
        {
            InitializeComponent();
        }
    }
}
