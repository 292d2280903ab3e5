/*
 * Code-behind for the QuickMainView user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Pay.Quick
{
    /// <summary>
    /// QuickMainView.xaml 的交互逻辑
    /// </summary>
    public partial class QuickMainView : UserControl
    {
        public QuickMainView()
        {
            InitializeComponent();
        }
    }
}
