/*
 * Handles input for a sale-order picker window. The Up and Down arrow keys move the selection in
 * saleList one row at a time and stop at either end. The check-all click hands the view model's
 * current SelectAll value to its CheckedAll method.
 */
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ChoiceSaleOrderView.xaml 的交互逻辑
    /// </summary>
    public partial class ChoiceSaleOrderView : XWindow
    {
        public ChoiceSaleOrderView()
        {
            InitializeComponent();

            // Subscribed on the window itself, so arrow keys that bubble up from child controls
            // reach this handler.
            this.KeyDown += ChoiceSaleOrderView_KeyDown;
        }

        private void ChoiceSaleOrderView_KeyDown(object sender, KeyEventArgs e)
        {
   
            if (e.Key == Key.Up)
            {
                // At index 0, or with no selection (-1), the index is left unchanged.
                if (saleList.SelectedIndex > 0)
                {
                    this.saleList.SelectedIndex--;
                  
                }
                // Marked handled even at the top row, so the key goes no further.
                e.Handled = true;
            }

            if (e.Key == Key.Down)
            {
                // With 3 items, index 2 is the last and is kept. From -1 (no selection), Down
                // selects index 0. An empty list (-1 < -1) changes nothing.
                if (saleList.SelectedIndex < saleList.Items.Count - 1)
                {
                    this.saleList.SelectedIndex++;
                   
                }
                e.Handled = true;
            }

           
        }


        private void orderCheckAll_Click(object sender, RoutedEventArgs e)
        {
            // Relies on the DataContext being a ChoiceSaleOrderModel.
            var vm = DataContext as ChoiceSaleOrderModel;

            vm.CheckedAll(vm.SelectAll);
            e.Handled = true;
        }
    }
}
