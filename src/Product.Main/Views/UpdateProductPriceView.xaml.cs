/*
 * Puts focus and a full selection into either the VIP price box or the normal price box, chosen by
 * the view model's IsVipPrice, when the view loads and whenever its visibility changes. The
 * GotFocus handlers queue SelectAll through the dispatcher so the selection is applied after the
 * focusing input is processed. The grid's mouse handler stops left clicks there, and the button
 * copies codetext to the clipboard.
 */
using Product.Main.ViewModel;
using MiveDor.Cashier.Common.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Product.Main.Views
{
    /// <summary>
    /// UpdateProductPriceView.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateProductPriceView : UserControl
    {
        public UpdateProductPriceView()
        {
            InitializeComponent();
            IsVisibleChanged += UpdateProductPriceView_IsVisibleChanged;
            Loaded += UpdateProductPriceView_Loaded;
        }

        /// <summary>
        /// This fires both when the view is shown and when it is hidden, and it runs the same focus
        /// logic either way.
        /// </summary>
        private void UpdateProductPriceView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is UpdateProductPriceViewModel viewModel)
            {
                if (viewModel.IsVipPrice)
                {
                    VipPricetxt.Focus();
                    VipPricetxt.SelectAll();
                }
                else
                {
                    Pricetxt.Focus();
                    Pricetxt.SelectAll();
                }
            }
        }

        private void UpdateProductPriceView_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is UpdateProductPriceViewModel viewModel)
            {
                if (viewModel.IsVipPrice)
                {
                    VipPricetxt.Focus();
                    VipPricetxt.SelectAll();
                }
                else
                {
                    Pricetxt.Focus();
                    Pricetxt.SelectAll();
                }
            }
        }

        private void grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //阻止事件向下传播
            e.Handled = true;
        }

        private void VipPricetxt_GotFocus(object sender, RoutedEventArgs e)
        {
            // Deferring SelectAll lets it run after a mouse click has finished placing the caret.
            // Otherwise the click would clear the selection.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                VipPricetxt.SelectAll();
            }));
        }

        private void Pricetxt_GotFocus(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Pricetxt.SelectAll();
            }));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ClipboardHelper.Copy(codetext.Text, false);
        }
    }
}
