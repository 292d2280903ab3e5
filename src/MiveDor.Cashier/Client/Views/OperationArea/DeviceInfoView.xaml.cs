/*
 * Code-behind for the DeviceInfoView user control: the constructor only calls InitializeComponent,
 * building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.OperationArea
{
    /// <summary>
    /// DeviceInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceInfoView : UserControl
    {
        public DeviceInfoView()
        {
            InitializeComponent();
        }
    }
}
