using System.Windows.Controls;

namespace Product.Stock.Views.Single
{
    /// <summary>
    /// WarehouseCheckView.xaml 的交互逻辑
    /// </summary>
    public partial class WarehouseCheckView : UserControl
    {
        /// <summary>
        /// SingleMainViewModel sets the DataContext each time it shows this view.
        /// </summary>
        public WarehouseCheckView()
        {
            InitializeComponent();
        }
    }
}
