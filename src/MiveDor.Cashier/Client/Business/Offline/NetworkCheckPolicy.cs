/*
 * Runs one network diagnosis at a time through a shared singleton: Start opens a session in
 * StartCheck and takes a connectivity snapshot from the network monitor. The two Check_ methods
 * then probe fixed targets, first by ping and then by HTTP HEAD. End closes the session with a
 * second snapshot and the elapsed time. Every probe attempt is appended to the session's
 * CheckDetail and tests StartCheck.IsCancel first, so Cancel can stop it between attempts, after
 * which Cancel blocks until another thread reaches End. The expected order is Start, any checks,
 * then End, and End needs an open session.
 */
using NLog;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Client.Business.Offline
{
    public class NetworkCheckPolicy
    {
        public static NetworkCheckPolicy Instance { get { return _instance; } }

        /// <summary>
        /// The private constructor and this static field make Instance the only object, so
        /// StartCheck, the stopwatch and the event are shared by every caller.
        /// </summary>
        private static readonly NetworkCheckPolicy _instance = new NetworkCheckPolicy();

        private NetworkCheckPolicy() { }

        /// <summary>
        /// Starts unsignaled; End sets it, and a blocked Cancel consumes the signal, since an
        /// auto-reset event releases one waiter per Set.
        /// </summary>
        private readonly AutoResetEvent autoReset = new AutoResetEvent(false);

        /// <summary>
        /// Times the whole session from Start to End; each probe keeps its own local Stopwatch for
        /// per-attempt timing.
        /// </summary>
        private Stopwatch stopwatch = new Stopwatch();

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();//获取自身的log实例

        /// <summary>
        /// 当前正在进行的网络检测
        /// </summary>
        private NetworkCheckResult StartCheck;

        /// <summary>
        /// 开始网络检测
        /// </summary>
        /// <returns>是否建立了网络连接</returns>
        public NetworkCheckResult Start(NetworkCheckResult checkResult)
        {
            // Only one session may be open, so a second Start returns null instead of the caller's
            // object, and callers must test for null.
            if(StartCheck != null)
            {
                logger.Info($"正在检查网络，等待上次检查完成后再次检查");
                return null;
            }
            stopwatch.Restart();
            // Clears a signal left by an End that had no Cancel waiting; without this, the next
            // Cancel would return before this session finished.
            autoReset.Reset();
            StartCheck = checkResult;
            // Replaces any record list on the caller's object with one opening snapshot; End adds
            // the closing one, giving two entries per session.
            StartCheck.SysComNetworkRecord = new List<NetWorkStatusCom>() {
                new NetWorkStatusCom{
                    IsConnected=  NetworkMonitorManger.Instance.IsConnected,
                    IsConnectedToInternet = NetworkMonitorManger.Instance.IsConnectedToInternet,
                    NetworkDesc = NetworkMonitorManger.Instance.GetConnectivity().ToString(),
                    Time = DateTime.Now.ToString("HH:mm:ss.ffff")
                } };
            // Time of day only, with four fractional digits, e.g. 14:05:09.1234, the same format
            // the probes use.
            StartCheck.BeginTime = DateTime.Now.ToString("HH:mm:ss.ffff");
            return StartCheck;
        }

        /// <summary>
        /// 取消网络检查，如果网络网络正在检测中，则等待网络检测完毕返回检测结果，否则返回null
        /// </summary>
        /// <returns></returns>
        public NetworkCheckResult Cancel()
        {
            // Read once into a local because End may set StartCheck to null on another thread
            // while this method waits.
            var current = StartCheck;
            if (current == null)
            {
                return null;
            }
            // Probe loops read this flag before each attempt, so cancellation takes effect once
            // the current ping or HTTP request ends, up to about 2 seconds later.
            current.IsCancel = true;
            logger.Info($"即将取消阻塞真实网点检查");
            // There is no timeout, so this returns only after the checking thread calls End, which
            // sets the event.
            autoReset.WaitOne();
            // By now End has added the closing snapshot and TotalMs to this same object, so the
            // result describes the finished session.
            NetworkCheckResult checkResult = current.AdaptClone();
            logger.Info($"已经取消阻塞真实网点检查");
            return checkResult;
        }

        /// <summary>
        /// 结束网络网络检测,计算时间
        /// </summary>
        /// <returns>用户可用真实网点</returns>
        public NetworkCheckResult End()
        {
            // Stopped first, so TotalMs excludes the closing snapshot and logging.
            stopwatch.Stop();
            var result = StartCheck;
            if (result.SysComNetworkRecord == null)
            {
                result.SysComNetworkRecord = new List<NetWorkStatusCom>();
            }
            StartCheck.SysComNetworkRecord.Add(new NetWorkStatusCom
            {
                IsConnected = NetworkMonitorManger.Instance.IsConnected,
                IsConnectedToInternet = NetworkMonitorManger.Instance.IsConnectedToInternet,
                NetworkDesc = NetworkMonitorManger.Instance.GetConnectivity().ToString(),
                Time = DateTime.Now.ToString("HH:mm:ss.ffff")
            });
            StartCheck.TotalMs = stopwatch.ElapsedMilliseconds;
            // Signalled before StartCheck is cleared; a waiting Cancel holds its own reference, so
            // clearing the field does not change what it returns.
            autoReset.Set();
            // Cancelled sessions are not logged here; Cancel writes its own log lines.
            if (!StartCheck.IsCancel)
            {
                logger.Info($"网络检测结果{StartCheck.ToJson()}");
            }
            var checkResult = StartCheck.AdaptClone();
            // Frees the singleton for the next Start; the caller receives the AdaptClone result
            // rather than the field.
            StartCheck = null;
            return checkResult;
        }

        /// <summary>
        /// One client serves all HTTP probes; each request gets its time limit from a
        /// CancellationTokenSource instead of the client's Timeout.
        /// </summary>
        static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// Three public HTTPS home pages used as general internet reachability targets.
        /// </summary>
        static readonly List<string> businessCheckPath = new List<string>() {
               "https://www.baidu.com",
               "https://www.taobao.com",
               "https://www.qq.com" };

        /// <summary>
        /// Evaluated once when the type is first used, so later changes to
        /// ApplicationConfig.GoodsAddress or Pay do not reach these targets.
        /// </summary>
        static readonly List<string> payCheckPath = new List<string>() {
                UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress,"/favicon.ico"),
                ApplicationConfig.Pay };

        /// <summary>
        /// 检查网点是否可用
        /// </summary>
        /// <param name="checkResult"></param>
        /// <returns></returns>
        public bool Check_BussnessServerConnect(ref NetworkCheckResult checkResult)
        {
            #region 合并检查地址

            var checkPath = businessCheckPath;

            //把checkpath中https://xx.com;http://xx.com替换成xx.com
            var checkPath2 = new List<string>();
            checkPath.ForEach(url => checkPath2.Add(GetHost(url)));
            checkPath2.RemoveAll(item => string.IsNullOrEmpty(item));
            #endregion
            // Flags go on the caller's object while probe details go to StartCheck, so callers
            // normally pass the object Start returned. Check_Ping finishes all 10 attempts per
            // host before Any runs, so the worst case is 3 × 10 × 2000 ms, about 60 s, before HTTP
            // is tried.
            if(checkResult.UserCheckResult == null)
            {
                checkResult.UserCheckResult = new UserNetworkCheckInfo();
            }
            //方式1：ping
            if (Check_Ping(checkPath2.ToList(), 10).Any(item => item.IsSucess))
            {
                // At least one ping attempt succeeded, so the HTTP probes are skipped.
                checkResult.UserCheckResult.IsNetConnected = true;
                return true;
            }
            //方式2：curl
            if (Check_CURL(checkPath.ToList(), 10).Any(item => item.IsSucess))
            {
                // Fallback when no ping succeeded, e.g. where ICMP is blocked: 10 HEAD requests
                // per full URL, each cut off after 2 seconds.
                checkResult.UserCheckResult.IsNetConnected = true;
                return checkResult.UserCheckResult.IsNetConnected;
            }

            // Both methods failed, or were skipped because no session is open or it was cancelled,
            // since the probes then return empty lists.
            checkResult.UserCheckResult.IsNetConnected = false;
            return checkResult.UserCheckResult.IsNetConnected;


        }
        /// <summary>
        /// 检查支付服务商是否可用
        /// </summary>
        /// <param name="checkResult"></param>
        /// <returns></returns>
        public bool Check_PayServerConnect(ref NetworkCheckResult checkResult)
        {
            // A null result object ends the pay check with false before any probe runs.
            if (checkResult == null)
            {
                return false;
            }
            #region 合并检查地址

            // Two targets, a favicon under the goods address and the Pay address, also reduced to
            // hosts for ping.
            var checkPath = payCheckPath;

            //把checkpath中https://xx.com;http://xx.com替换成xx.com
            var checkPath2 = new List<string>();
            checkPath.ForEach(url => checkPath2.Add(GetHost(url)));

            checkPath2.RemoveAll(item => string.IsNullOrEmpty(item));
            #endregion


            if (checkResult.UserCheckResult == null)
            {
                checkResult.UserCheckResult = new UserNetworkCheckInfo();
            }
            //方式1：ping
            if (Check_Ping(checkPath2.ToList(), 10).Any(item => item.IsSucess))
            {
                checkResult.UserCheckResult.IsPayConnected = true;
                return true;
            }
            //方式2：curl
            if (Check_CURL(checkPath.ToList(), 10).Any(item => item.IsSucess))
            {
                checkResult.UserCheckResult.IsPayConnected = true;
            }
            else
            {
                checkResult.UserCheckResult.IsPayConnected = false;
            }

            // Same ping-then-HTTP order as the business check; the answer also stays in
            // IsPayConnected on the caller's object.
            return checkResult.UserCheckResult.IsPayConnected;

        }

        /// <summary>
        /// Ping指定地址
        /// </summary>
        /// <param name="domainLst">格式：www.taobao.com</param>
        /// <returns></returns>
        private List<NetworkCheckInfo> Check_Ping(List<string> domainLst, int eachCount)
        {
            List<NetworkCheckInfo> results = new List<NetworkCheckInfo>();
            // An empty list means no success: it is returned when there is nothing to probe, no
            // session is open, or the session is already cancelled.
            if (domainLst.IsNullOrEmpty() || StartCheck == null || StartCheck.IsCancel)
            {
                return results;
            }
            if(StartCheck.CheckDetail == null)
            {
                StartCheck.CheckDetail = new List<NetworkCheckInfo>();
            }
            // One Ping object is reused for every attempt and disposed afterwards.
            using (Ping pingSender = new Ping())
            {
                var watch = new Stopwatch();
                bool success = false;

                foreach (var ipOrdomain in domainLst)
                {
                    for (int i = 0; i < eachCount; i++)
                    {
                        // Checked before every attempt so Cancel stops the loop within one ping
                        // timeout; results gathered so far are returned but not added to
                        // CheckDetail.
                        if (StartCheck.IsCancel)
                        {
                            return results;
                        }
                        success = false;
                        var checkItem = new NetworkCheckInfo();
                        checkItem.CheckType = NetWorkCheckType.Ping;
                        checkItem.Domain = ipOrdomain;
                        try
                        {
                            checkItem.StartTime = DateTime.Now.ToString("HH:mm:ss.ffff");
                            watch.Restart();
                            // Synchronous ping with a 2000 ms timeout; a host that cannot be
                            // resolved raises an exception, which the catch records.
                            var result1 = pingSender.Send(ipOrdomain, 2000);
                            if (result1.Status == IPStatus.Success)
                            {
                                success = true;
                            }
                            else
                            {
                                success = false;
                                // Non-success statuses such as TimedOut are kept as text.
                                checkItem.Message = result1.Status.ToString();
                            }
                        }
                        catch (Exception ex)
                        {
                            success = false;
                            checkItem.Message = ex.Message;
                        }
                        finally
                        {
                            // Runs on success, failure and exception alike, so each attempt adds
                            // exactly one record, e.g. 2 hosts × 10 attempts give 20 entries.
                            watch.Stop();
                            checkItem.EndTime = DateTime.Now.ToString("HH:mm:ss.ffff");
                            checkItem.TotalMs = (int)watch.ElapsedMilliseconds;
                            checkItem.IsSucess = success;
                            results.Add(checkItem);
                        }
                    }
                }

            }
            // Appended after all hosts finish, so CheckDetail collects ping and HTTP entries from
            // both check methods in call order.
            StartCheck.CheckDetail.AddRange(results);
            return results;

        }

        /// <summary>
        /// HTTP访问指定网址
        /// </summary>
        /// <param name="domainLst">将访问的url地址， 格式：https://xx.com</param>
        /// <returns></returns>
        private List<NetworkCheckInfo> Check_CURL(List<string> domainLst, int eachCount)
        {
            List<NetworkCheckInfo> results = new List<NetworkCheckInfo>();
            // Same early-exit rules as Check_Ping.
            if (domainLst.IsNullOrEmpty() || StartCheck == null || StartCheck.IsCancel)
            {
                return results;
            }
            if (StartCheck.CheckDetail == null)
            {
                StartCheck.CheckDetail = new List<NetworkCheckInfo>();
            }
            
            var watch = new Stopwatch();
            bool success = false;
            foreach (var ipOrdomain in domainLst)
            {
                for (int i = 0; i < eachCount; i++)
                {
                    success = false;
                    if (StartCheck.IsCancel)
                    {
                        return results;
                    }
                    var checkItem = new NetworkCheckInfo();
                    checkItem.CheckType = NetWorkCheckType.CURL;
                    checkItem.Domain = ipOrdomain;
                    try
                    {
                        checkItem.StartTime = DateTime.Now.ToString("HH:mm:ss.ffff");
                        watch.Restart();
                        // The token cancels the request after 2000 ms, and the resulting
                        // cancellation exception becomes a failed attempt in the catch.
                        using (var cts = new CancellationTokenSource(2000))
                        {
                            // HEAD asks for status and headers without a body.
                            var request = new HttpRequestMessage(HttpMethod.Head, ipOrdomain);
                            // Blocks this thread on the async send; ConfigureAwait(false) means
                            // the continuation does not need the caller's synchronization context
                            // while that thread waits.
                            var response = httpClient.SendAsync(request, cts.Token).ConfigureAwait(false).GetAwaiter().GetResult();
                            // Any 2xx status counts as reachable; other codes are recorded by
                            // name, e.g. NotFound.
                            if (response.IsSuccessStatusCode)
                            {
                                success = true;
                            }
                            else
                            {
                                checkItem.Message = response.StatusCode.ToString();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        success = false;
                        checkItem.Message = ex.Message;
                    }
                    finally
                    {
                        watch.Stop();
                        checkItem.EndTime = DateTime.Now.ToString("HH:mm:ss.ffff");
                        checkItem.TotalMs = (int)watch.ElapsedMilliseconds;
                        checkItem.IsSucess = success;
                        results.Add(checkItem);
                    }
                }
            }
            // As with ping, a cancelled run returns before reaching this line.
            StartCheck.CheckDetail.AddRange(results);
            return results;
        }

        private string GetHost(string url)
        {
            // Null or empty input, and text Uri cannot parse as absolute, e.g. a host with no
            // scheme, yield the default value.
            if (string.IsNullOrEmpty(url))
            {
                return StringExtensions.String_DefaultValue;
            }
            try
            {
                Uri uri = new Uri(url);
                return uri.Host;
            }
            catch
            {
            }
            return StringExtensions.String_DefaultValue;
        }
    }
}
