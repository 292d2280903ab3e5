/*
 * Shows a prompt asking whether to log in a member, which starts with its title and text set in
 * the constructor. Confirm, cancel and close each close the "MaskHost_Pay" mask and then publish a
 * DialogResultEvent through the event aggregator. The event carries true only for confirm, so
 * subscribers learn the choice without a reference to this view model.
 */
using Prism.Events;
using Prism.Regions;
using System.Windows.Input;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Core.ViewModel;

namespace MiveDor.Cashier.Client.ViewModels.PopupView
{
    public class MiveDorPopTipViewModel : DialogViewModelBase, INavigationAware, MiveDor.Cashier.Interfaces.IDialogViewModel
    {
        private readonly NavManager _navManager;
        private readonly IEventAggregator _eventAggregator;

        public MiveDorPopTipViewModel(NavManager navManager, IEventAggregator eventAggregator)
        {
            _navManager = navManager;
            _eventAggregator = eventAggregator;
            Title = "操作提示";
            Content = "会员未登录，是否登录会员";
        }

        /// <summary>
        /// 这个方法用来确定View 是否可重用
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance on every navigation to the view.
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
            Close();
            // Cancel reports false, the same result as closing the dialog.
            _eventAggregator.GetEvent<DialogResultEvent>().Publish(false);
        }

        protected override void OnConfirm()
        {
            Close();
            // Only this path publishes true.
            _eventAggregator.GetEvent<DialogResultEvent>().Publish(true);
        }

        protected override void OnClose()
        {
            Close();
            _eventAggregator.GetEvent<DialogResultEvent>().Publish(false);
        }

        private void Close()
        {
            // All three outcomes call this, so each one dismisses the same mask host before its
            // result is published.
            _navManager.CloseMask("MaskHost_Pay");
        }

        #region IDialogViewModel

        /// <summary>
        /// Explicit implementations expose the base class commands through the interface.
        /// </summary>
        ICommand MiveDor.Cashier.Interfaces.IDialogViewModel.CancelCmd => CancelCmd;
        ICommand MiveDor.Cashier.Interfaces.IDialogViewModel.ConfirmCmd => ConfirmCmd;
        ICommand MiveDor.Cashier.Interfaces.IDialogViewModel.CloseCmd => CloseCmd;

        #endregion
    }
}
