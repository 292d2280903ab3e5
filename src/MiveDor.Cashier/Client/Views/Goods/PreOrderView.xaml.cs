/*
 * Code-behind for a pre-order panel: a close click runs the bound view model's close command, and
 * left-button presses on a grid are swallowed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace MiveDor.Cashier.Client.Views.Goods
{
    /// <summary>
    /// PreOrderView.xaml 的交互逻辑
    /// </summary>
    public partial class PreOrderView : UserControl
    {


        public PreOrderView()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is ViewModels.Goods.PreOrderViewModel vm)
            {
                vm.CloseCommand.Execute();
            }
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled stops it bubbling to ancestors, so clicks inside the grid
            // never reach outer handlers.
            e.Handled = true;
        }
    }
}
