/*
 * WPF user control code-behind. Its only logic is InitializeComponent building the XAML tree.
 */
using System.Windows.Controls;

namespace Product.Stock.Views
{
    /// <summary>
    /// StockMainView.xaml 的交互逻辑
    /// </summary>
    public partial class StockMainView : UserControl
    {
        public StockMainView()
        {
            InitializeComponent();
        }
    }
}
