/*
 * WPF user control code-behind. The constructor runs InitializeComponent to load its XAML and
 * nothing more.
 */
using System.Windows.Controls;

namespace Product.Stock.Views.Common
{
    /// <summary>
    /// DateSelectedView.xaml 的交互逻辑
    /// </summary>
    public partial class DateSelectedView : UserControl
    {
        public DateSelectedView()
        {
            InitializeComponent();
        }
    }
}
