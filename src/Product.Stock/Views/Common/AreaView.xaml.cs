/*
 * WPF user control code-behind. Its constructor just builds the XAML-declared element tree.
 */
using System.Windows.Controls;

namespace Product.Stock.Views.Common
{
    /// <summary>
    /// AreaView.xaml 的交互逻辑
    /// </summary>
    public partial class AreaView : UserControl
    {
        public AreaView()
        {
            InitializeComponent();
        }
    }
}
