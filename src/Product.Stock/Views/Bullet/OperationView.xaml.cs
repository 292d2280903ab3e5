/*
 * Code-behind for a WPF control, limited to InitializeComponent loading its declared XAML.
 */
using System.Windows.Controls;

namespace Product.Stock.Views.Bullet
{
    /// <summary>
    /// OperationView.xaml 的交互逻辑
    /// </summary>
    public partial class OperationView : UserControl
    {
        public OperationView()
        {
            InitializeComponent();
        }
    }
}
