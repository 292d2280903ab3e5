/*
 * Code-behind for a member recharge view: once loaded it takes its MemberRechargeViewModel from
 * DataContext, focuses the search bar and opens the first tab, then passes search edits and tab
 * switches to that view model.
 */
using MiveDor.Cashier.Client.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Assests
{
    /// <summary>
    /// RechargePrice.xaml 的交互逻辑
    /// </summary>
    public partial class RechargePrice : UserControl
    {
        /// <summary>
        /// Set only in the Loaded handler, so it stays null until Loaded has run, and the handlers
        /// below rely on that.
        /// </summary>
        MemberRechargeViewModel _viewModel;
        public RechargePrice()
        {
            this.InitializeComponent();
            this.Loaded += RechargePrice_Loaded;
        }

        private void RechargePrice_Loaded(object sender, RoutedEventArgs e)
        {
            _viewModel = DataContext as MemberRechargeViewModel;
            this.rechargeSearchBar.Focus();
            this.tabControl1.SelectedIndex = 0;
        }

        private void Member_Recharge_Rule_Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.DataContext is MemberRechargeViewModel)
            {
                this._viewModel.ResetRechargeRuleSelection(null);
            }
        }

        private void Model_TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Deferred through the dispatcher so that IsSelected on the tab items reads the new
            // selection once the TabControl has finished changing it.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.member_Recharge_tabItem.IsSelected)
                {
                    this._viewModel.GetMemberRechargeList();
                    this._viewModel.ShowCashDetailInfo = true;
                }
                else if (this.cash_tabItem.IsSelected)
                {
                    this._viewModel.ShowCashDetailInfo = false;
                }
                else if (this.card_tabItem.IsSelected)
                {
                    this._viewModel.ShowCashDetailInfo = true;
                }
                e.Handled = true;
            }));
        }

        private void RechargeDetailDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the routed SelectionChanged as handled so it stops bubbling and does not reach
            // SelectionChanged handlers on ancestor elements.
            e.Handled = true;
        }
    }
}
