/*
 * Code-behind for a WPF user control whose constructor only runs InitializeComponent on its XAML.
 */
using System.Windows.Controls;

namespace Product.Stock.Views.Betch
{
    /// <summary>
    /// BetchOutStockView.xaml 的交互逻辑
    /// </summary>
    public partial class BetchOutStockView : UserControl
    {
        public BetchOutStockView()
        {
            InitializeComponent();
        }
    }
}
