/*
 * Backs a dialog in the "OfflineNotice" mask about leaving offline cashier mode. On navigation it
 * snapshots GlobalData's connection flag and picks the body and button texts from it. That
 * snapshot also decides which button turns offline mode off: the main button when connected, the
 * second when not, while the other button only closes the mask. While shown, it listens to
 * OfflineChangeEvent and closes itself when offline mode is switched off elsewhere.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Client.Business.Offline;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views.Offline.Message;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Service.Sys.Setting;
using System;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels.Offline.Message
{
    public class UserExitOfflineViewModel : BindableBase, INavigationAware
    {
        private readonly PosSettingService _posSettingService = new PosSettingService();

        private NavManager _navManager;

        private readonly IEventAggregator _eventAggregator;
        private readonly IDispatcherService _dispatcherService;

        /// <summary>
        /// Captured once in InitView and not refreshed by any event, so each button's action stays
        /// paired with the texts already shown even if the network changes while the dialog is
        /// open.
        /// </summary>
        private bool _networkConnected;

        public UserExitOfflineViewModel(
            NavManager navManager,
            IDispatcherService dispatcherService,
            IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _dispatcherService = dispatcherService;
            _navManager = navManager;

            InitCommand();
        }

        private void InitCommand()
        {
            this.MainBtnCommand = new DelegateCommand(MainBtnMethod);
            this.SecondBtnCommand = new DelegateCommand(SecondBtnMethod);
        }

        private void SecondBtnMethod()
        {
            // Mirrors MainBtnMethod: here the exit path runs only when disconnected, matching the
            // texts InitView chose for that state.
            if (_networkConnected == false)
            {
                //退出离线模式
                EnterOfflineModel();
                return;
            }

            InternalClose();
        }

        private void MainBtnMethod()
        {
            if (_networkConnected)
            {
                //退出离线模式
                EnterOfflineModel();
                return;
            }

            InternalClose();
        }

        /// <summary>
        /// 退出离线模式
        /// </summary>
        private void EnterOfflineModel()
        {
            InternalClose();

            //设置策略
            TriggerNetworkCheckPolicy.Instance.SetOfflineModel(false);

            //调去联网界面
            var parameters = new NavigationParameters
            {
                { "NoDesc", true}
            };

            // NoDesc reaches AutoOnlineView as a navigation parameter, in the same OfflineNotice
            // region this dialog was just closed in.
            _navManager.RequestNavigate<AutoOnlineView>("OfflineNotice", parameters);
        }

        private void InternalClose()
        {
            _navManager.CloseMask("OfflineNotice");
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitView()
        {
            // Read on each navigation. Because IsNavigationTarget returns true, Prism can reuse
            // this instance, and each reuse reruns InitView to refresh the texts.
            _networkConnected = GlobalData.Instance.IsInternetConnected;

            if (_networkConnected)
            {
                this.BodyDesc = "当前网络已恢复，建议退出离线收银模式";
                this.MainBtnDesc = "确认退出";
                this.SecondBtnDesc = "暂不";
            }
            else
            {
                this.BodyDesc = "当前网络不稳定，建议使用离线收银模式";
                this.MainBtnDesc = "暂不退出";
                this.SecondBtnDesc = "退出离线收银";
            }
        }

        #region Bind

        private string _BodyDesc;

        public string BodyDesc
        {
            get => _BodyDesc;
            set => SetProperty(ref _BodyDesc, value);
        }

        private string _MainBtnDesc;

        public string MainBtnDesc
        {
            get => _MainBtnDesc;
            set => SetProperty(ref _MainBtnDesc, value);
        }

        private string _SecondBtnDesc;

        public string SecondBtnDesc
        {
            get => _SecondBtnDesc;
            set => SetProperty(ref _SecondBtnDesc, value);
        }

        private ICommand _MainBtnCommand;
        public ICommand MainBtnCommand
        {
            get => _MainBtnCommand;
            private set => SetProperty(ref _MainBtnCommand, value);
        }

        private ICommand _SecondBtnCommand;
        public ICommand SecondBtnCommand
        {
            get => _SecondBtnCommand;
            private set => SetProperty(ref _SecondBtnCommand, value);
        }

        #endregion

        #region INavigate

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            _eventAggregator.GetEvent<OfflineChangeEvent>().Unsubscribe(OfflineChange);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Paired with the Unsubscribe in OnNavigatedFrom, so a closed dialog stops reacting to
            // offline changes.
            _eventAggregator.GetEvent<OfflineChangeEvent>().Subscribe(OfflineChange);

            InitView();
        }

        /// <summary>
        /// 离线模式修改
        /// </summary>
        /// <param name="isOffline"></param>
        private void OfflineChange(bool isOffline)
        {
            // The close is marshalled through the dispatcher because the event may be raised off
            // the UI thread. Only a switch to online closes the dialog; a switch to offline is
            // ignored.
            _dispatcherService.BeginInvoke(() =>
            {
                if (isOffline == false)
                {
                    InternalClose();
                }
            });
        }
        #endregion
    }
}
