/*
 * WPF user control code-behind whose constructor calls InitializeComponent to build its XAML
 * layout.
 */
using System.Windows.Controls;

namespace Product.Stock.Views.Common
{
    /// <summary>
    /// TypeSelectedView.xaml 的交互逻辑
    /// </summary>
    public partial class TypeSelectedView : UserControl
    {
        public TypeSelectedView()
        {
            InitializeComponent();
        }
    }
}
