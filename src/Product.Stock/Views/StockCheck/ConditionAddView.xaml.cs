/*
 * Code-behind for a WPF user control whose constructor only loads its XAML via
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Product.Stock.Views.StockCheck
{
    /// <summary>
    /// ConditionAddView.xaml 的交互逻辑
    /// </summary>
    public partial class ConditionAddView : UserControl
    {
        public ConditionAddView()
        {
            InitializeComponent();
        }
    }
}
