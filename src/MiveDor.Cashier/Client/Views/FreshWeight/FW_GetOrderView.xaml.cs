/*
 * Code-behind that loads the control's XAML and swallows left mouse presses on its grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.Views.FreshWeight
{
    /// <summary>
    /// FW_GetOrderView.xaml 的交互逻辑
    /// </summary>
    public partial class FW_GetOrderView : UserControl
    {
        public FW_GetOrderView()
        {
            InitializeComponent();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled stops it from bubbling on to parent elements.
            e.Handled = true;
        }
    }
}
