/*
 * WPF user control code-behind. Construction just calls InitializeComponent to load the matching
 * XAML.
 */
using System.Windows.Controls;

namespace Product.Stock.Views.Betch
{
    /// <summary>
    /// BetchInStockView.xaml 的交互逻辑
    /// </summary>
    public partial class BetchInStockView : UserControl
    {
        public BetchInStockView()
        {
            InitializeComponent();
        }
    }
}
