/*
 * Code-behind for the WeakNetworkView user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Offline.Message
{
    /// <summary>
    /// WeakNetworkView.xaml 的交互逻辑
    /// </summary>
    public partial class WeakNetworkView : UserControl
    {
        public WeakNetworkView()
        {
            InitializeComponent();
        }
    }
}
