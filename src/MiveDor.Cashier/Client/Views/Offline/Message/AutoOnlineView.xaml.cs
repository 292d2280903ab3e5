/*
 * Code-behind for the AutoOnlineView user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Offline.Message
{
    /// <summary>
    /// AutoOnlineView.xaml 的交互逻辑
    /// </summary>
    public partial class AutoOnlineView : UserControl
    {
        public AutoOnlineView()
        {
            InitializeComponent();
        }
    }
}
