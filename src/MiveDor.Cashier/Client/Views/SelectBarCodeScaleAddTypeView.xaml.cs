/*
 * Code-behind for the SelectBarCodeScaleAddTypeView user control: the constructor does nothing but
 * call InitializeComponent, building the control from XAML.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// SelectBarCodeScaleAddTypeView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectBarCodeScaleAddTypeView : UserControl
    {
        public SelectBarCodeScaleAddTypeView()
        {
            InitializeComponent();
        }
    }
}
