/*
 * Code-behind for the ProductIssuedView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ProductIssuedView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductIssuedView : UserControl
    {
        public ProductIssuedView()
        {
            InitializeComponent();
        }
    }
}
