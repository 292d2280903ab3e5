/*
 * Code-behind for the multi-spec product choice window. It hooks the window's KeyDown event so
 * that Enter runs the view model's ItemClickedCommand with the current SelectedProduct.
 */
using System.Windows;
using System.Windows.Input;
using MiveDor.Cashier.Client.ViewModels;

namespace MiveDor.Cashier.Client.Views.Goods
{
    /// <summary>
    /// 多规格商品选择：左右键移动选中的规格，回车或点击选定
    /// </summary>
    public partial class MultiSpecProductChooseView : Window
    {
        public MultiSpecProductChooseView()
        {
            InitializeComponent();
            KeyDown += MultiSpecProductChooseView_KeyDown;
        }

        private void MultiSpecProductChooseView_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys other than Enter are ignored here, and so is a DataContext of any other type.
            if (e.Key == Key.Enter && DataContext is MultiSpecProductChooseViewModel viewModel)
            {
                viewModel.ItemClickedCommand.Execute(viewModel.SelectedProduct);
            }
        }
    }
}
