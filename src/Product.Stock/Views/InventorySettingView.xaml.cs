/*
 * Code-behind for a WPF control. Construction only loads the declared XAML through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Product.Stock.Views
{
    /// <summary>
    /// InventorySettingView.xaml 的交互逻辑
    /// </summary>
    public partial class InventorySettingView : UserControl
    {
        public InventorySettingView()
        {
            InitializeComponent();
        }
    }
}
