/*
 * Code-behind for the LumpSumRemissionView user control: the constructor only calls
 * InitializeComponent, building the control from its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Operate
{
    /// <summary>
    /// LumpSumRemissionView.xaml 的交互逻辑
    /// </summary>
    public partial class LumpSumRemissionView : UserControl
    {
        public LumpSumRemissionView()
        {
            InitializeComponent();
        }
    }
}
