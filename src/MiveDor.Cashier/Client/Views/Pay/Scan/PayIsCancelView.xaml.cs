/*
 * Code-behind for the PayIsCancelView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Scan
{
    /// <summary>
    /// PayIsCancelView.xaml 的交互逻辑
    /// </summary>
    public partial class PayIsCancelView : UserControl
    {
        public PayIsCancelView()
        {
            InitializeComponent();
        }
    }
}
