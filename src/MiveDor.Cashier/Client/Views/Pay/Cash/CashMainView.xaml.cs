/*
 * Code-behind for the CashMainView user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Cash
{
    /// <summary>
    /// CashMainView.xaml 的交互逻辑
    /// </summary>
    public partial class CashMainView : UserControl
    {
        public CashMainView()
        {
            InitializeComponent();
        }
    }
}
