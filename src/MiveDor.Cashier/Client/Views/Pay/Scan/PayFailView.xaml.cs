/*
 * Code-behind for the PayFailView user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Scan
{
    /// <summary>
    /// PayFailView.xaml 的交互逻辑
    /// </summary>
    public partial class PayFailView : UserControl
    {
        public PayFailView()
        {
            InitializeComponent();
        }
    }
}
