/*
 * Code-behind for the OfflineDescView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// OfflineDescView.xaml 的交互逻辑
    /// </summary>
    public partial class OfflineDescView : UserControl
    {
        public OfflineDescView()
        {
            InitializeComponent();
        }
    }
}
