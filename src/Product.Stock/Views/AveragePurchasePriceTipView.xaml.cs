/*
 * Code-behind for a WPF user control. Its constructor only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Product.Stock.Views
{
    /// <summary>
    /// AveragePurchasePriceTipView.xaml 的交互逻辑
    /// </summary>
    public partial class AveragePurchasePriceTipView : UserControl
    {
        public AveragePurchasePriceTipView()
        {
            InitializeComponent();
        }
    }
}
