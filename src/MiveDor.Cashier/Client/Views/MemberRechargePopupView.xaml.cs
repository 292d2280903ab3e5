/*
 * A user control that hosts the member recharge form and drives a view model supplied through
 * DataContext. On each load, if that view model is a MemberRechargeViewModel, it replaces the view
 * model's close command so that closing runs ExitRechargeAction, then calls InitData. The owner
 * must set ExitRechargeAction before the close command can run.
 */
using Prism.Commands;
using Prism.Ioc;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Model;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>MemberRechargePopupView.xaml 的交互逻辑</summary>
    public partial class MemberRechargePopupView : UserControl
    {
        /// <summary>关闭充值buVIEW</summary>
        public Action ExitRechargeAction;
        /// <summary>构造函数</summary>
        [Obsolete("绑定VM需要调整")]
        public MemberRechargePopupView()
        {
            InitializeComponent();
            Loaded += MemberRechargePopupView_Loaded;
        }

        private void MemberRechargePopupView_Loaded(object sender, RoutedEventArgs e)
        {
            // With any other DataContext, no close command is wired and no data is loaded.
            if (DataContext is MemberRechargeViewModel viewModel)
            {
                // 标题关闭事件
                 viewModel.SubTitleBarCloseCommand = new DelegateCommand(() => {
                    CloseSubtitle();
                });
                viewModel.InitData();
            }

        }
        private void CloseSubtitle()
        {
 
            // Called without a null check, so the owner has to assign ExitRechargeAction first.
            ExitRechargeAction.Invoke();
        }
    }
}
