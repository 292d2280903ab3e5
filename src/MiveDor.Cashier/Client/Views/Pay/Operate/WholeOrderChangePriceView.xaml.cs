/*
 * Code-behind for the WholeOrderChangePriceView user control: the constructor does nothing but
 * call InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Operate
{
    /// <summary>
    /// WholeOrderChangePriceView.xaml 的交互逻辑
    /// </summary>
    public partial class WholeOrderChangePriceView : UserControl
    {
        public WholeOrderChangePriceView()
        {
            InitializeComponent();
        }
    }
}
