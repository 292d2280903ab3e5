/*
 * Runs one user-started network check each time the screen is navigated to. StartCheck asks
 * NetworkCheckPolicy for a new check. When one is granted, a background task records local
 * connectivity, business server reachability and pay server reachability into it. The task ends
 * the check in a finally block and posts the outcome to the UI through the dispatcher. Closing the
 * screen during a check requests cancellation on another thread and closes the mask immediately.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using MiveDor.Cashier.Client.Business.Offline;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Interfaces;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels.Head
{
    /// <summary>
    /// 网络检测：收银员发起的一次检测，检查本地网络、外网和支付网关是否连通
    /// </summary>
    public class NetworkCheckViewModel : BindableBase, INavigationAware
    {
        private readonly NavManager _navManager;
        private readonly IDispatcherService _dispatcherService;

        public NetworkCheckViewModel(NavManager navManager, IDispatcherService dispatcherService)
        {
            _navManager = navManager;
            _dispatcherService = dispatcherService;

            this.CloseCommand = new DelegateCommand(CloseMethod);
        }

        #region bind

        private bool _IsChecking;

        /// <summary>
        /// 是否正在检测
        /// </summary>
        public bool IsChecking
        {
            get => _IsChecking;
            set => SetProperty(ref _IsChecking, value);
        }

        private UserNetworkCheckInfo _CheckResult;

        /// <summary>
        /// 检测结果：本地网络、外网、支付网关
        /// </summary>
        public UserNetworkCheckInfo CheckResult
        {
            get => _CheckResult;
            set => SetProperty(ref _CheckResult, value);
        }

        private string _CheckDesc;

        /// <summary>
        /// 检测状态说明
        /// </summary>
        public string CheckDesc
        {
            get => _CheckDesc;
            set => SetProperty(ref _CheckDesc, value);
        }

        private ICommand _CloseCommand;
        public ICommand CloseCommand
        {
            get => _CloseCommand;
            private set => SetProperty(ref _CloseCommand, value);
        }
        #endregion

        #region method

        /// <summary>
        /// 在后台检测一次；检测期间网络变动不触发自动离在线切换
        /// </summary>
        private void StartCheck()
        {
            // Clears the previous result so it is not shown while the new check runs or is
            // refused.
            CheckResult = null;
            var checkResult = NetworkCheckPolicy.Instance.Start(new NetworkCheckResult
            {
                TriggerReson = NetWorkCheckTriggerReson.User,
                UserCheckResult = new UserNetworkCheckInfo()
            });
            // Start answers null while another check runs; that check is not this screen's to
            // cancel.
            if (checkResult == null)
            {
                CheckDesc = "正在检查网络，请稍后再试";
                return;
            }

            IsChecking = true;
            CheckDesc = "正在检测网络…";
            // Raised before the task starts and lowered in its finally block, so the flag covers
            // exactly the background work.
            GlobalData.Instance.IsUserCheckingNet = true;
            Task.Run(() =>
            {
                try
                {
                    checkResult.UserCheckResult.IsLocalConnected = NetworkMonitorManger.Instance.IsConnected;
                    // Passed by ref, so the policy can update or replace the result object the
                    // next step uses.
                    NetworkCheckPolicy.Instance.Check_BussnessServerConnect(ref checkResult);
                    NetworkCheckPolicy.Instance.Check_PayServerConnect(ref checkResult);
                }
                finally
                {
                    // End runs even if a step throws, so the policy is released for the next
                    // check. The shown result is the one End returns, and its IsCancel field tells
                    // whether CloseMethod cancelled the check.
                    var result = NetworkCheckPolicy.Instance.End();
                    GlobalData.Instance.IsUserCheckingNet = false;
                    // The bound properties are updated through the dispatcher instead of from the
                    // worker thread.
                    _dispatcherService.BeginInvoke(() =>
                    {
                        IsChecking = false;
                        CheckResult = result.UserCheckResult;
                        // A finished check reads like "检测完成，耗时1234毫秒" when TotalMs is 1234.
                        CheckDesc = result.IsCancel ? "检测已取消" : $"检测完成，耗时{result.TotalMs}毫秒";
                    });
                }
            });
        }

        private void CloseMethod()
        {
            if (IsChecking)
            {
                // Cancel waits for the running attempt to end, so it is not waited for here.
                Task.Run(() => NetworkCheckPolicy.Instance.Cancel());
            }

            _navManager.CloseMask("MaskHost");
        }
        #endregion

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning false makes the region create a new view instead of reusing an existing
            // one.
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Each navigation starts its own check, with no separate start button.
            StartCheck();
        }
    }
}
