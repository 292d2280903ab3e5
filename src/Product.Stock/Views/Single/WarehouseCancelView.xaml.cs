using System.Windows.Controls;

namespace Product.Stock.Views.Single
{
    /// <summary>
    /// WarehouseCancelView.xaml 的交互逻辑
    /// </summary>
    public partial class WarehouseCancelView : UserControl
    {
        /// <summary>
        /// SingleMainViewModel sets the DataContext each time it shows this view.
        /// </summary>
        public WarehouseCancelView()
        {
            InitializeComponent();
        }
    }
}
