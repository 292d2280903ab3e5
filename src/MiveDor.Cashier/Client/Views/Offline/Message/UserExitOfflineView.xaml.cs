/*
 * Code-behind for the UserExitOfflineView user control: the constructor only calls
 * InitializeComponent, building the control from its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.Offline.Message
{
    /// <summary>
    /// UserExitOfflineView.xaml 的交互逻辑
    /// </summary>
    public partial class UserExitOfflineView : UserControl
    {
        public UserExitOfflineView()
        {
            InitializeComponent();
        }
    }
}
