/*
 * Code-behind for the OperationAreaMainView user control: the constructor only calls
 * InitializeComponent, building the control from its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.OperationArea
{
    /// <summary>
    /// OperationAreaMainView.xaml 的交互逻辑
    /// </summary>
    public partial class OperationAreaMainView : UserControl
    {
        public OperationAreaMainView()
        {
            InitializeComponent();
        }
    }
}
