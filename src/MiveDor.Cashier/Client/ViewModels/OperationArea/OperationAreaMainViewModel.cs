/*
 * Hosts the checkout page's operation buttons inside the mask layer. OperationButtons exposes the
 * payment view model's own collection, so both places show the same button objects. While this
 * view is navigated to, it listens for OperationCloseEvent and closes the "MaskHost" mask when
 * that event fires. Leaving the view removes the subscription.
 */
using System.Collections.ObjectModel;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Core.Event;

namespace MiveDor.Cashier.Client.ViewModels.OperationArea
{
    /// <summary>
    /// 操作区：收银页的操作按钮，显示在遮罩层；点遮罩空白处（OperationCloseEvent）时关闭
    /// </summary>
    public class OperationAreaMainViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly NavManager _navManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly PayMentViewModel _payMentViewModel;

        public OperationAreaMainViewModel(NavManager navManager, IEventAggregator eventAggregator, PayMentViewModel payMentViewModel)
        {
            _navManager = navManager;
            _eventAggregator = eventAggregator;
            _payMentViewModel = payMentViewModel;
        }

        /// <summary>
        /// 操作按钮（与收银页的操作按钮相同）
        /// </summary>
        public ObservableCollection<ButtonBindingInfo> OperationButtons => _payMentViewModel.OperationButtons;

        private void Close()
        {
            _navManager.CloseMask("MaskHost");
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Unsubscribing on leave keeps a later OperationCloseEvent from closing the mask while
            // this view is not shown. It must pass the same Close method that OnNavigatedTo
            // subscribed.
            _eventAggregator.GetEvent<OperationCloseEvent>().Unsubscribe(Close);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Subscribes on every navigation here. The unsubscribe in OnNavigatedFrom pairs with
            // it, so the reused instance does not build up subscriptions.
            _eventAggregator.GetEvent<OperationCloseEvent>().Subscribe(Close);
        }
    }
}
