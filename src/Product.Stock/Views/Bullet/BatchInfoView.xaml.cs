/*
 * WPF user control code-behind. Its constructor loads the XAML layout and does nothing else.
 */
using System.Windows.Controls;

namespace Product.Stock.Views.Bullet
{
    /// <summary>
    /// BatchInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchInfoView : UserControl
    {
        public BatchInfoView()
        {
            InitializeComponent();
        }
    }
}
