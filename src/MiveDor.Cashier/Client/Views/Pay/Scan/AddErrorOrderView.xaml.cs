/*
 * Code-behind for the AddErrorOrderView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Scan
{
    /// <summary>
    /// AddErrorOrderView.xaml 的交互逻辑
    /// </summary>
    public partial class AddErrorOrderView : UserControl
    {
        public AddErrorOrderView()
        {
            InitializeComponent();
        }
    }
}
