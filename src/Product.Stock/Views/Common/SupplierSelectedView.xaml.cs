/*
 * Code-behind for a WPF user control. Its constructor only loads the matching XAML markup.
 */
using System.Windows.Controls;

namespace Product.Stock.Views.Common
{
    /// <summary>
    /// SupplierSelectedView.xaml 的交互逻辑
    /// </summary>
    public partial class SupplierSelectedView : UserControl
    {
        public SupplierSelectedView()
        {
            InitializeComponent();
        }
    }
}
