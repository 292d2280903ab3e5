/*
 * Code-behind for a UserControl that holds no logic; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// AddBarCodeScaleManualView.xaml 的交互逻辑
    /// </summary>
    public partial class AddBarCodeScaleManualView : UserControl
    {
        public AddBarCodeScaleManualView()
        {
            InitializeComponent();
        }
    }
}
