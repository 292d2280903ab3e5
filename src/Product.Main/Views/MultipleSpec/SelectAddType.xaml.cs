/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Product.Main.Views.MultipleSpec
{
    /// <summary>
    /// SelectAddType.xaml 的交互逻辑
    /// </summary>
    public partial class SelectAddType : UserControl
    {
        public SelectAddType()
        {
            InitializeComponent();
        }
    }
}
