/*
 * Backs a tip dialog whose title and content are fixed in the constructor. The navigation
 * callbacks and the cancel, confirm and close hooks do nothing. The explicit interface members
 * expose the base class commands.
 */
namespace MiveDor.Cashier.Client.ViewModels.PopupView
{
    using MiveDor.Cashier.Core.ViewModel;
    using MiveDor.Cashier.Interfaces;
    using Prism.Regions;
    using System.Windows.Input;
    using MiveDor.Cashier.Client.Mask;
    
    /// <summary>
    /// OtherPopTipView.xaml 的逻辑交互
    /// </summary>
    public class OtherPopTipViewModel : DialogViewModelBase, IDialogViewModel, INavigationAware
    {
        private readonly NavManager _navManager;
        
        public OtherPopTipViewModel(NavManager navManager)
        {
            _navManager = navManager;
            Title = "操作提示";
            Content = "暂未实现";
        }

        /// <summary>
        /// Returning true lets Prism navigation reuse an existing instance of this view model
        /// instead of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        protected override void OnCancel()
        {
        }

        protected override void OnConfirm()
        {
        }

        protected override void OnClose()
        {
        }
        /// <summary>
        /// These explicit implementations forward the IDialogViewModel commands to the CancelCmd,
        /// ConfirmCmd and CloseCmd members inherited from DialogViewModelBase.
        /// </summary>
        ICommand IDialogViewModel.CancelCmd => CancelCmd;

        ICommand IDialogViewModel.ConfirmCmd => ConfirmCmd;

        ICommand IDialogViewModel.CloseCmd => CloseCmd;
    }
}
