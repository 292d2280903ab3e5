using System.Windows.Controls;

namespace Product.Stock.Views.Single
{
    /// <summary>
    /// WarehouseOutView.xaml 的交互逻辑
    /// </summary>
    public partial class WarehouseOutView : UserControl
    {
        /// <summary>
        /// SingleMainViewModel sets the DataContext each time it shows this view.
        /// </summary>
        public WarehouseOutView()
        {
            InitializeComponent();
        }
    }
}
