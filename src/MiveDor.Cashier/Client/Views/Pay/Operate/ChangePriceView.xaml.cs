/*
 * Code-behind for the ChangePriceView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Operate
{
    /// <summary>
    /// ChangePriceView.xaml 的交互逻辑
    /// </summary>
    public partial class ChangePriceView : UserControl
    {
        public ChangePriceView()
        {
            InitializeComponent();
        }
    }
}
