/*
 * Code-behind for a WPF control whose only work is InitializeComponent loading the XAML layout.
 */
using System.Windows.Controls;

namespace Product.Stock.Views.Common
{
    /// <summary>
    /// BatchSelectedView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchSelectedView : UserControl
    {
        public BatchSelectedView()
        {
            InitializeComponent();
        }
    }
}
