/*
 * Tracks internet connectivity on a background thread. StartChecking starts a loop that sleeps ten
 * seconds, runs CheckOnLine and raises OnStateChanged only when the result differs from the
 * previous IsOnline. CheckOnLine first trusts NetworkMonitorManger's flags, then falls back to
 * pinging the addresses in _internetTestDomains and then to HTTP GETs against testUrls. Only the
 * first StartChecking call starts the thread; later calls log and return.
 */
using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Prism.Ioc;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;

namespace MiveDor.Cashier.Infrastructure
{
    public class NetworkChecker : DesignPatterns.Singleton<NetworkChecker>
    {
        #region fields

        /// <summary>
        /// One client is shared by every HTTP probe instead of being created per check.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// CheckByHttp tries these in order, and the first success status ends the probe.
        /// </summary>
        private static readonly string[] testUrls = new[] { "http://www.baidu.com/", "http://www.qq.com/", "http://www.paygate.example/" };
        /// <summary>
        /// In milliseconds. The loop sleeps before each check, so its first check comes ten seconds
        /// after start; checkImmediatelyOnStart covers that gap.
        /// </summary>
        private const int CheckInterval = 10000;
        private static readonly string[] _internetTestDomains = new string[] { "114.114.114.114", "8.8.8.8", "pay.paygate.example" };
        private Thread _checkThread;
        private bool _started;
        #endregion

        #region properties

        /// <summary>
        /// Raised on the checker thread with the new state, so handlers that touch UI must marshal
        /// to the UI thread themselves.
        /// </summary>
        public event Action<bool> OnStateChanged;
        /// <summary>
        /// False until the first check completes.
        /// </summary>
        public bool IsOnline { get; private set; }

        /// <summary>
        /// 开始检查
        /// </summary>
        /// <param name="checkImmediatelyOnStart">是否启动时立刻检查</param>
        public void StartChecking(bool checkImmediatelyOnStart)
        {
            _logger.Info("准备启动网络状态监控");
            // _started is set only after the thread has started, so repeated calls return here
            // without creating another thread.
            if (_started)
                return;
            // The immediate check runs on a pool task and swallows errors. It sets IsOnline
            // without raising OnStateChanged, and the loop later compares against that value.
            if (checkImmediatelyOnStart)
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        IsOnline = CheckOnLine();
                    }
                    catch { }

                });
            // As a background thread it does not keep the process alive on exit.
            _checkThread = new Thread(Check)
            {
                Name = "NetworkChecker",
                IsBackground = true
            };
            _checkThread.Start();
            _started = true;
            _logger.Info("网络状态监控已启动");
        }

        private void Check()
        {
            // The loop never exits. An exception in one iteration is passed to ExceptionHandler
            // and the next iteration still runs.
            while (true)
            {
                try
                {
                    Thread.Sleep(CheckInterval);
                    // Example: oldState false and the check returns true, so handlers receive
                    // true. Two equal results in a row raise nothing.
                    var oldState = IsOnline;
                    IsOnline = CheckOnLine();
                    if (oldState != IsOnline)
                    {
                        OnStateChanged?.Invoke(IsOnline);
                    }
                }
                catch (Exception exp)
                {
                    ExceptionHandler.Handle(exp, "网络状态检查发生错误");
                }
            }
        }

        #region 私有方法

        /// <summary>
        /// 检查是否连通外网
        /// </summary>
        /// <returns></returns>
        public static bool CheckOnLine()
        {
            // If the monitor reports both connected and internet-connected, no probe is sent.
            if (NetworkMonitorManger.Instance.IsConnected && NetworkMonitorManger.Instance.IsConnectedToInternet)
                return true;
            // Ping runs first, and HTTP only if every ping fails. Each probe waits up to about
            // 2000 ms, so a full failure with three pings and three URLs can take roughly 12
            // seconds.
            if (CheckByPing() || CheckByHttp())
                return true;
            return false;
        }

        /// <summary>
        /// 通过http方式检查网络连接
        /// </summary>
        /// <returns></returns>
        private static bool CheckByHttp()
        {
            foreach (var url in testUrls)
            {
                try
                {
                    // The token source cancels after 2000 ms. The cancellation surfaces as an
                    // exception, which the empty catch turns into a move to the next URL.
                    using (var source = new System.Threading.CancellationTokenSource(2000))
                    {
                        // This blocks the checker thread on the async call. A non-success status
                        // falls through to the next URL, like an exception does.
                        if (_httpClient.GetAsync(url, source.Token).ConfigureAwait(false).GetAwaiter().GetResult().IsSuccessStatusCode)
                            return true;
                    }
                }
                catch { }
            }
            _logger.Info("HTTP网络检测失败");
            return false;
        }
        /// <summary>
        /// 通过Ping方式检测网络连接
        /// </summary>
        /// <returns></returns>
        private static bool CheckByPing()
        {
            try
            {
                // One Ping instance is reused for every address in the list.
                using (var ping = new Ping())
                {
                    foreach (var domain in _internetTestDomains)
                    {
                        try
                        {
                            // The 2000 ms timeout applies per address. A failure on one address is
                            // swallowed and the next is tried.
                            if (ping.Send(domain, 2000).Status == IPStatus.Success)
                                return true;
                        }
                        catch { }
                    }
                }
                _logger.Info("ping网络检测失败");
                return false;
            }
            catch (Exception exp)
            {
                // Reached only for exceptions outside the per-address catch, such as creating or
                // disposing the Ping.
                ExceptionHandler.Handle(exp, "ping check failed");
                return false;
            }
        }

        private static bool CheckLocalNetState()
        {
            return true;
        }
        #endregion
        #region api
        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        //外部API函数，检查本地互联网是否连接
        private static extern bool InternetGetConnectedState(out int connectionDescription, int reservedValue);

        #endregion
        #endregion
    }
}
