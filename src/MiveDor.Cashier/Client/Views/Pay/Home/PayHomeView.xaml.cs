/*
 * Code-behind for the PayHomeView user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Home
{
    /// <summary>
    /// PayHomeView.xaml 的交互逻辑
    /// </summary>
    public partial class PayHomeView : UserControl
    {
        public PayHomeView()
        {
            InitializeComponent();
        }
    }
}
