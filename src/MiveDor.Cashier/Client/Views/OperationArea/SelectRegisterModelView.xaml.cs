/*
 * Code-behind for the SelectRegisterModelView user control: the constructor only calls
 * InitializeComponent, building the control from its XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.OperationArea
{
    /// <summary>
    /// SelectRegisterModelView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectRegisterModelView : UserControl
    {
        public SelectRegisterModelView()
        {
            InitializeComponent();
        }
    }
}
