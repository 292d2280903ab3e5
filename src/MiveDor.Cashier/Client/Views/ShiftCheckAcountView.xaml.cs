/*
 * Code-behind for the ShiftCheckAcountView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ShiftCheckAcountView.xaml 的交互逻辑
    /// </summary>
    public partial class ShiftCheckAcountView : UserControl
    {
        public ShiftCheckAcountView()
        {
            InitializeComponent();
        }
    }
}
