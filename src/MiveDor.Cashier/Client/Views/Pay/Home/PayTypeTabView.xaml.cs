/*
 * Code-behind for the PayTypeTabView user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Home
{
    /// <summary>
    /// PayTypeTabView.xaml 的交互逻辑
    /// </summary>
    public partial class PayTypeTabView : UserControl
    {
        public PayTypeTabView()
        {
            InitializeComponent();
        }
    }
}
