/*
 * Code-behind for the SingleChangePriceView user control: the constructor only calls
 * InitializeComponent, building the control from its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Operate
{
    /// <summary>
    /// SingleChangePriceView.xaml 的交互逻辑
    /// </summary>
    public partial class SingleChangePriceView : UserControl
    {
        public SingleChangePriceView()
        {
            InitializeComponent();
        }
    }
}
