/*
 * Code-behind for the PruductCheckView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PruductCheckView.xaml 的交互逻辑
    /// </summary>
    public partial class PruductCheckView : UserControl
    {
        public PruductCheckView()
        {
            InitializeComponent();
        }
    }
}
