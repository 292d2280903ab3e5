/*
 * WPF user control code-behind whose only logic is InitializeComponent loading its XAML markup.
 */
using System.Windows.Controls;

namespace Product.Stock.Views.Batch
{
    /// <summary>
    /// BatchCancelStockView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchCancelStockView : UserControl
    {
        public BatchCancelStockView()
        {
            InitializeComponent();
        }
    }
}
