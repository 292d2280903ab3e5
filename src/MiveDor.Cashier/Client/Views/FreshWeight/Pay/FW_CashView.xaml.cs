/*
 * Code-behind for a UserControl with no logic; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.FreshWeight.Pay
{
    /// <summary>
    /// FW_CashView.xaml 的交互逻辑
    /// </summary>
    public partial class FW_CashView : UserControl
    {
        public FW_CashView()
        {
            InitializeComponent();
        }
    }
}
