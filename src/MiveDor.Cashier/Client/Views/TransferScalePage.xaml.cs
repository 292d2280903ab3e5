/*
 * Code-behind for the TransferScalePage user control: the constructor only calls
 * InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// TransferScalePage.xaml 的交互逻辑
    /// </summary>
    public partial class TransferScalePage : UserControl
    {
        public TransferScalePage()
        {
            InitializeComponent();
        }
    }
}
