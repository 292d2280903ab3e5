/*
 * Code-behind for a WPF user control. The constructor loads its XAML layout through
 * InitializeComponent and does nothing else.
 */
using System.Windows.Controls;

namespace Product.Stock.Views
{
    /// <summary>
    /// StockSellByDateWarningView.xaml 的交互逻辑
    /// </summary>
    public partial class StockSellByDateWarningView : UserControl
    {
        public StockSellByDateWarningView()
        {
            InitializeComponent();
        }
    }
}
