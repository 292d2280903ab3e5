using System.Windows.Controls;

namespace Product.Stock.Views.Single
{
    /// <summary>
    /// WarehouseInView.xaml 的交互逻辑
    /// </summary>
    public partial class WarehouseInView : UserControl
    {
        /// <summary>
        /// SingleMainViewModel sets the DataContext each time it shows this view.
        /// </summary>
        public WarehouseInView()
        {
            InitializeComponent();
        }
    }
}
