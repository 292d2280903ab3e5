/*
 * Code-behind for the FreshChangePriceMainView user control: the constructor only calls
 * InitializeComponent, building the control from its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Operate
{
    /// <summary>
    /// FreshChangePriceMainView.xaml 的交互逻辑
    /// </summary>
    public partial class FreshChangePriceMainView : UserControl
    {
        public FreshChangePriceMainView()
        {
            InitializeComponent();
        }
    }
}
