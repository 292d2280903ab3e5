/*
 * Code-behind for the WholeOrderDiscountedView user control: the constructor only calls
 * InitializeComponent, building the control from its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Operate
{
    /// <summary>
    /// WholeOrderDiscountedView.xaml 的交互逻辑
    /// </summary>
    public partial class WholeOrderDiscountedView : UserControl
    {
        public WholeOrderDiscountedView()
        {
            InitializeComponent();
        }
    }
}
