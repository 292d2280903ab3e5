/*
 * Code-behind for the CashPaymentView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay
{
    /// <summary>
    /// CashPaymentView.xaml 的交互逻辑
    /// </summary>
    public partial class CashPaymentView : UserControl
    {
        public CashPaymentView()
        {
            InitializeComponent();
        }
    }
}
