/*
 * Code-behind for a user control that marks left presses on a border as handled, which keeps them
 * from bubbling to elements outside it.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Product.Main.Views
{
    /// <summary>
    /// ProductGetOrderView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductGetOrderView : UserControl
    {
        public ProductGetOrderView()
        {
            InitializeComponent();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
