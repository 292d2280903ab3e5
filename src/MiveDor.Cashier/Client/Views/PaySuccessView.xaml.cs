/*
 * Code-behind for the PaySuccessView user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PaySuccessView.xaml 的交互逻辑
    /// </summary>
    public partial class PaySuccessView : UserControl
    {
        public PaySuccessView()
        {
            InitializeComponent();
        }
    }
}
