/*
 * Code-behind for a WPF user control. Construction only loads its XAML through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Product.Stock.Views.Common
{
    /// <summary>
    /// AddSupplierView.xaml 的交互逻辑
    /// </summary>
    public partial class AddSupplierView : UserControl
    {
        public AddSupplierView()
        {
            InitializeComponent();
        }
    }
}
