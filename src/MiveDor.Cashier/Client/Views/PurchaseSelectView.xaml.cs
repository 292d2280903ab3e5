/*
 * Code-behind for the PurchaseSelectView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PurchaseSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class PurchaseSelectView : UserControl
    {
        public PurchaseSelectView()
        {
            InitializeComponent();
        }
    }
}
