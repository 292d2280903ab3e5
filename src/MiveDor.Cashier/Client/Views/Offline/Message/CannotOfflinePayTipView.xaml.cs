/*
 * Code-behind for the CannotOfflinePayTipView user control: the constructor only calls
 * InitializeComponent, building the control from its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Offline.Message
{
    /// <summary>
    /// CannotOfflinePayTipView.xaml 的交互逻辑
    /// </summary>
    public partial class CannotOfflinePayTipView : UserControl
    {
        public CannotOfflinePayTipView()
        {
            InitializeComponent();
        }
    }
}
