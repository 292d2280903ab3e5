/*
 * Code-behind for a WPF user control whose only logic is loading its XAML layout.
 */
using System.Windows.Controls;

namespace Product.Main.Views.Pack
{
    /// <summary>
    /// AddProductPack.xaml 的交互逻辑
    /// </summary>
    public partial class AddProductPack : UserControl
    {
        public AddProductPack()
        {
            InitializeComponent();
        }
    }
}
