/*
 * Code-behind for an on-screen number keyboard that closes through its NumberKeyBoardViewModel
 * whenever the mouse is pressed on the control.
 */
using Product.Main.ViewModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace Product.Main.Views
{
    /// <summary>
    /// NumberKeyBoardView.xaml 的交互逻辑
    /// </summary>
    public partial class NumberKeyBoardView : UserControl
    {
        public NumberKeyBoardView()
        {
            InitializeComponent();
        }

        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext is NumberKeyBoardViewModel viewModel)
            {
                viewModel.Close();
            }

            // The press is marked handled even when the data context is not that view model, so it
            // never bubbles past this control.
            e.Handled = true;
        }
    }
}
