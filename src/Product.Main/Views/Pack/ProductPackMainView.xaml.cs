/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Product.Main.Views.Pack
{
    /// <summary>
    /// ProductPackMainView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductPackMainView : UserControl
    {
        public ProductPackMainView()
        {
            InitializeComponent();
        }
    }
}
