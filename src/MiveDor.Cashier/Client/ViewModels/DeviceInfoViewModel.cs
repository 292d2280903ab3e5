/*
 * Shows a read-only device information panel. On each navigation to it, the device ID, terminal
 * number, POS number and app version are copied from ShareData.DeviceInfo and PosInfo into
 * bindable properties, and the activation code is cleared. The panel closes by asking NavManager
 * to close the MaskHost mask, either from CloseCmd or when a DeviceInfoViewCloseEvent is
 * published. The close handler is subscribed in the constructor, removed in OnNavigatedFrom and
 * added back in OnNavigatedTo, so the event only reaches Close while the view is active.
 */
using System;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Global;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 设备信息
    /// </summary>
    public class DeviceInfoViewModel:MiveDorViewModelBase,INavigationAware
    {
        private readonly NavManager _navManager;
        private readonly IEventAggregator _eventAggregator;

        public DeviceInfoViewModel(NavManager navManager, IEventAggregator eventAggregator)
        {
            _navManager = navManager;
            _eventAggregator = eventAggregator;
            
            // Subscribing here covers the first visit. OnNavigatedTo checks Contains before it
            // subscribes, so the first arrival does not add Close a second time, and one published
            // event calls it once.
            _eventAggregator.GetEvent<DeviceInfoViewCloseEvent>().Subscribe(Close);
        }

        /// <summary>
        /// 设备号
        /// </summary>
        private string curDeviceId;
        /// <summary>
        /// 设备号
        /// </summary>
        public string CurDeviceId
        {
            get => curDeviceId;
            set
            {
                // Each setter compares with ordinal equality and returns early, so PropertyChanged
                // fires only when the text really changes. Two nulls count as equal.
                if (string.Equals(curDeviceId, value, StringComparison.Ordinal))
                {
                    return;
                }
                curDeviceId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 终端号
        /// </summary>
        private string terminalNo;
        /// <summary>
        /// 终端号
        /// </summary>
        public string TerminalNo
        {
            get => terminalNo;
            set
            {
                if (string.Equals(terminalNo, value, StringComparison.Ordinal))
                {
                    return;
                }
                terminalNo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 机位号
        /// </summary>
        private string posNo;
        /// <summary>
        /// 机位号
        /// </summary>
        public string PosNo
        {
            get => posNo;
            set
            {
                if (string.Equals(posNo, value, StringComparison.Ordinal))
                {
                    return;
                }
                posNo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 当前版本
        /// </summary>
        private string curVersion;
        /// <summary>
        /// 当前版本
        /// </summary>
        public string CurVersion
        {
            get => curVersion;
            set
            {
                if (string.Equals(curVersion, value, StringComparison.Ordinal))
                {
                    return;
                }
                curVersion = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 激活码
        /// </summary>
        private string activationCode;
        /// <summary>
        /// 激活码
        /// </summary>
        public string ActivationCode
        {
            get => activationCode;
            set
            {
                if (string.Equals(activationCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                activationCode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private DelegateCommand closeCmd;
        /// <summary>
        /// 关闭
        /// </summary>
        public ICommand CloseCmd => closeCmd ?? (closeCmd = new DelegateCommand(Close));
        

        /// <summary>
        /// CloseCmd and DeviceInfoViewCloseEvent both call this, and it asks NavManager to close
        /// the MaskHost mask.
        /// </summary>
        public void Close()
        {
            _navManager.CloseMask("MaskHost");
        }
        
        /// <summary>
        /// Returning true lets Prism reuse this instance on every navigation to the view. That is
        /// why the event subscription is removed and re-added rather than set once.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Unsubscribing on leave means a DeviceInfoViewCloseEvent published while this view is
            // not shown no longer calls Close.
            _eventAggregator.GetEvent<DeviceInfoViewCloseEvent>().Unsubscribe(Close);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // A reused instance needs the close handler again after OnNavigatedFrom removed it.
            var closeEvent = _eventAggregator.GetEvent<DeviceInfoViewCloseEvent>();
            if (!closeEvent.Contains(Close))
            {
                closeEvent.Subscribe(Close);
            }
            // The values are re-read on every arrival, so a changed terminal or version shows up
            // the next time the panel opens.
            CurDeviceId = ShareData.DeviceInfo.DeviceId;
            TerminalNo = PosInfo.TerminalNo;
            CurVersion = PosInfo.AppVersion;
            PosNo = PosInfo.PosNo;
            // The activation code starts empty on each visit instead of keeping the text shown
            // before.
            ActivationCode = "";
        }
    }
}
