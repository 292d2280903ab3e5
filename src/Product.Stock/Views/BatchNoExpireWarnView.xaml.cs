/*
 * Code-behind for a WPF control. The constructor builds the element tree declared in its XAML.
 */
using System.Windows.Controls;

namespace Product.Stock.Views
{
    /// <summary>
    /// BatchNoExpireWarnView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchNoExpireWarnView : UserControl
    {
        public BatchNoExpireWarnView()
        {
            InitializeComponent();
        }
    }
}
