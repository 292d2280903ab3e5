/*
 * Backs a weak-network notice in the "OfflineNotice" mask that offers offline cashier mode. On
 * navigation it subscribes to NetStatusChangeEvent and shows one of two status texts, based on
 * GlobalData's connection flag. Later, a reconnect closes the notice and a disconnect switches the
 * text to the disconnected wording. The offline-mode command turns offline mode on through
 * TriggerNetworkCheckPolicy and closes the notice. The description command opens OfflineDescView
 * in the separate "MaskHost" region.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Client.Business.Offline;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Service.Sys.Setting;
using System;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels.Offline.Message
{
    public class WeakNetworkViewModel : BindableBase, INavigationAware
    {
        private readonly PosSettingService _posSettingService = new PosSettingService();

        private NavManager _navManager;

        private readonly IEventAggregator _eventAggregator;
        private readonly IDispatcherService _dispatcherService;

        /// <summary>
        /// Resolved from the global container on every read, not cached.
        /// </summary>
        public ShellViewModel MainViewModel => GlobalContainer.Resolve<ShellViewModel>();

        public WeakNetworkViewModel(
            NavManager navManager,
            IEventAggregator eventAggregator,
            IDispatcherService dispatcherService)
        {
            _dispatcherService = dispatcherService;
            _eventAggregator = eventAggregator;
            _navManager = navManager;

            this.CloseCommand = new DelegateCommand(CloseMethod);
            this.OfflineDescCommand = new DelegateCommand(OfflineDescMethod);
            this.OfflineModeCommand = new DelegateCommand(OfflineModeMethod);
        }

        #region bind

        private string _WeakDesc;

        public string WeakDesc
        {
            get => _WeakDesc;
            set => SetProperty(ref _WeakDesc, value);
        }

        private ICommand _CloseCommand;
        public ICommand CloseCommand
        {
            get => _CloseCommand;
            private set => SetProperty(ref _CloseCommand, value);
        }

        private ICommand _OfflineModeCommand;
        public ICommand OfflineModeCommand
        {
            get => _OfflineModeCommand;
            private set => SetProperty(ref _OfflineModeCommand, value);
        }

        private ICommand _OfflineDescCommand;
        public ICommand OfflineDescCommand
        {
            get => _OfflineDescCommand;
            private set => SetProperty(ref _OfflineDescCommand, value);
        }
        #endregion

        #region method

        private void OfflineModeMethod()
        {
            // True turns offline mode on; UserExitOfflineViewModel passes false to the same call
            // to turn it off.
            TriggerNetworkCheckPolicy.Instance.SetOfflineModel(true);
            InternalClose();
        }

        private void OfflineDescMethod()
        {
            // Navigates into MaskHost rather than OfflineNotice, so the description opens in
            // another region and this notice stays open.
            _navManager.RequestNavigate<OfflineDescView>("MaskHost");
        }

        private void CloseMethod()
        {
            InternalClose();
        }

        private void InternalClose()
        {
            _navManager.CloseMask("OfflineNotice");
        }
        #endregion

        #region INavigate

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Removes the handler added in OnNavigatedTo, so a closed notice stops reacting to
            // network changes.
            _eventAggregator.GetEvent<NetStatusChangeEvent>().Unsubscribe(NetStatusChange);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _eventAggregator.GetEvent<NetStatusChangeEvent>().Subscribe(NetStatusChange);

            // Picks the first text while GlobalData still reports a connection and the second
            // otherwise; the second is also the text NetStatusChange sets on a disconnect.
            this.WeakDesc = GlobalData.Instance.IsInternetConnected ? "不稳定" : "已断开";
        }

        public void NetStatusChange(bool isConnect)
        {
            // Marshalled through the dispatcher because WeakDesc is bound to the view and the
            // event may arrive off the UI thread.
            _dispatcherService.BeginInvoke(() =>
            {
                if (isConnect)
                {
                    InternalClose();
                    return;
                }

                this.WeakDesc = "已断开";
            });
        }
        #endregion
    }
}
