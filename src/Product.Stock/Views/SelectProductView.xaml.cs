/*
 * WPF user control code-behind. The constructor just runs InitializeComponent on the XAML layout.
 */
using System.Windows.Controls;

namespace Product.Stock.Views
{
    /// <summary>
    /// SelectProductView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectProductView : UserControl
    {
        public SelectProductView()
        {
            InitializeComponent();
        }
    }
}
