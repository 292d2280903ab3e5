/*
 * Code-behind for the AutoOfflineView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Offline.Message
{
    /// <summary>
    /// AutoOfflineView.xaml 的交互逻辑
    /// </summary>
    public partial class AutoOfflineView : UserControl
    {
        public AutoOfflineView()
        {
            InitializeComponent();
        }
    }
}
