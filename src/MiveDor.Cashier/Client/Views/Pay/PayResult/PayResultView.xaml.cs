/*
 * Code-behind for the PayResultView user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.PayResult
{
    /// <summary>
    /// PayResultView.xaml 的交互逻辑
    /// </summary>
    public partial class PayResultView : UserControl
    {
        public PayResultView()
        {
            InitializeComponent();
        }
    }
}
