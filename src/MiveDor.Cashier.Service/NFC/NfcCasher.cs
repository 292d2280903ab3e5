/*
 * Drives an NFC cashier component through AbcpInvoke and tracks its readiness in the shared
 * GlobalNfc.NfcStatus. If the DLL at GlobalNfc.NfcDllPath is absent, initialization first
 * downloads and launches an installer. It then waits for an "iot_monitor" process, arms a
 * 30-second timeout and calls AbcpInit. Pay and cancel requests are built as JSON and sent with
 * AbcpStartService. Pay requests are refused unless NfcCheck passes. FinishCallback turns the pay
 * result into a barcode and code type for the caller.
 */
using Newtonsoft.Json.Linq;
using NLog;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.NFC.ABCP;
using MiveDor.Cashier.Infrastructure.NFC.Common;
using MiveDor.Cashier.Service.Http;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Service.NFC
{
    /// <summary>
    /// 阿里NFC收银台
    /// </summary>
    public class NfcCasher
    {
        /// <summary>
        /// Every message from WriteLog goes through this logger at Info level.
        /// </summary>
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Holds the timeout timer created during initialization so the instance keeps a reference
        /// to it until it fires.
        /// </summary>
        private Timer _initTimer;

        /// <summary>
        /// 初始化NFC收银台
        /// </summary>
        /// <param name="callback">回调函数(是否成功，失败描述)</param>
        /// <param name="progress"></param>
        public void InitializeNfcAsync(Action<bool, string> callback, Action<string> progress = null)
        {
            // All initialization runs on a background task, so this method returns at once and the
            // outcome arrives only through callback, possibly from a pool or timer thread.
            Task.Factory.StartNew(() =>
            {
                try
                {

                    // Download and install happen only when the DLL file is missing; otherwise
                    // control skips straight to waiting for the monitor process.
                    if (!File.Exists(GlobalNfc.NfcDllPath))
                    {
                        var nfcDownloadUrl = GlobalNfc.NfcDownloadUrl;
                        var nfcDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Abcp");
                        var nfcPath = Path.Combine(nfcDir, "abcp.exe");

                        if (!Directory.Exists(nfcDir))
                        {
                            Directory.CreateDirectory(nfcDir);
                        }

                        var downLoading = true;
                        // When offline, failure is reported before any download starts, and
                        // NfcStatus is left unchanged.
                        if (!GlobalData.Instance.IsInternetConnected || !GlobalData.Instance.IsOnline)
                        {
                            callback?.Invoke(false, "当前网络不可用");
                            downLoading = false;
                            return;
                        }

                        // The handler clears downLoading once received bytes equal the total,
                        // which ends the polling loop below; e.g. 512 of 2048 bytes reports
                        // "25.00%".
                        FileDownloadHelper.FileDownloadToLocal(nfcDownloadUrl, nfcPath, (s, v) =>
                        {
                            // 下载进度百分比
                            var downLoadProgress = v.BytesReceived * 100.0 / v.TotalBytesToReceive;
                            if (v.BytesReceived == v.TotalBytesToReceive)
                            {
                                progress?.Invoke("下载完成");
                                downLoading = false;
                            }
                            else
                            {
                                var progresss = downLoadProgress.ToString("F2") + "%";
                                progress?.Invoke(progresss);
                            }
                        }, null);
                        // Polls once per second; after more than 1200 passes (about 20 minutes)
                        // the download is reported as failed. Each pass rechecks only
                        // IsInternetConnected, not IsOnline.
                        var num = 0;
                        while (downLoading)
                        {
                            if (!GlobalData.Instance.IsInternetConnected)
                            {
                                callback?.Invoke(false, "当前网络不可用");
                                downLoading = false;
                                return;
                            }
                            Thread.Sleep(1000);
                            num++;
                            if (num > 1200)
                            {
                                downLoading = false;

                                WriteLog("下载失败");
                                progress?.Invoke("下载失败");
                                callback?.Invoke(false, "下载失败");
                                return;
                            }
                        }
                        progress?.Invoke("正在安装");
                        // Set before launching the installer, so NfcCheck rejects payments while
                        // installation and initialization are in progress.
                        GlobalNfc.NfcStatus = NfcStatus.Initializing;
                        // The installer is started but not waited for; disposing the Process
                        // object releases its handle without stopping the process, and the monitor
                        // wait below stands in for completion.
                        using (var abcProccess = new Process())
                        {
                            abcProccess.StartInfo.FileName = nfcPath;
                            abcProccess.StartInfo.UseShellExecute = false;
                            abcProccess.StartInfo.CreateNoWindow = true;
                            abcProccess.Start();
                        }
                    }
                    // When the DLL already existed, NfcStatus is not set to Initializing on this
                    // path, so the timeout below only acts if some earlier step left it
                    // Initializing.
                    if (progress != null)
                    {
                        progress.Invoke("NFC初始化");
                    }
                    //若等待监听服务开启
                    for (var i = 0; i < 30; i++)
                    {
                        // Checks once a second, up to 30 times, for a running "iot_monitor"
                        // process; initialization continues after about 30 seconds even if none
                        // appears.
                        Thread.Sleep(1000);
                        var processes = Process.GetProcessesByName("iot_monitor");
                        if (processes != null && processes.Length > 0)
                        {
                            break;
                        }
                    }
                    Timer initTimer = null;
                    // One-shot timer: due after 30000 ms, and period -1 disables repeats. If
                    // status is still Initializing then, it reports a timeout and sets Error. A
                    // later AbcpInit result can still overwrite the status and invoke callback a
                    // second time.
                    initTimer = new Timer(state =>
                    {
                        if (GlobalNfc.NfcStatus == NfcStatus.Initializing)
                        {
                            WriteLog("阿里NFC收银台初始化超时");
                            callback?.Invoke(false, "NFC收银台初始化超时");

                            GlobalNfc.NfcStatus = NfcStatus.Error;
                        }
                        // initTimer is assigned long before the 30-second due time, so this branch
                        // normally disposes the timer. The else branch runs only if the callback
                        // fires before that assignment.
                        if (initTimer != null)
                        {
                            initTimer.Dispose();
                        }
                        else
                        {
                            if (GlobalNfc.NfcStatus == NfcStatus.Error)
                            {
                                callback?.Invoke(false, "NFC收银台初始化超时");
                            }
                          
                        }
                    }, null, 30000, -1);
                    _initTimer = initTimer;
                    // Called after the timer is armed, so the 30-second timeout also covers the
                    // AbcpInit call.
                    NfcInit(callback);
                }
                catch (Exception)
                {
                    // Any exception from the download setup, installer launch or NfcInit ends here
                    // and marks the component as failed.
                    WriteLog("阿里NFC收银台初始化出错，标记NfcStatus为异常状态-1");
                    callback?.Invoke(false, "NFC收银台初始化异常");
                    GlobalNfc.NfcStatus = NfcStatus.Error;
                }
            });
        }

        private void NfcInit(Action<bool, string> callback)

        {

            // The DLL path must be set before AbcpInit. Result code 1000 means success, the same
            // success code checked by FinishCallback and the cancel call.
            AbcpInvoke.SetAPIPathFile(GlobalNfc.NfcDllPath);
            AbcpInvoke.AbcpInit("YOUR_ABCP_APP_ID", "1.1.0.0", "", null, (code, subCode, subMsg, result) =>
            {
                if (code == 1000)
                {
                    GlobalNfc.NfcStatus = NfcStatus.Initialized;
                    callback?.Invoke(true, "NFC收银台初始化成功");
                }
                else
                {
                    GlobalNfc.NfcStatus = NfcStatus.Error;
                    WriteLog("阿里NFC收银台初始化失败：" + string.Format("code:{0}|subCode:{1}|subMsg:{2}|result:{3}|", code, subCode, subMsg, result));
                    callback?.Invoke(false, "NFC收银台初始化失败");
                }
            });
        }

        /// <summary>
        /// 检查NFC收银台加载状态，并写入检查错误信息提示
        /// </summary>
        /// <returns>是否检查通过</returns>
        private bool NfcCheck()
        {
            // Only Error and Initializing block; any other status value passes the check.
            if (GlobalNfc.NfcStatus == NfcStatus.Error)
            {
                WriteLog("NFC组件初始化失败");
                return false;
            }

            if (GlobalNfc.NfcStatus == NfcStatus.Initializing)
            {
                WriteLog("NFC组件正在初始化，请稍后再试");
                return false;
            }
            return true;
        }

        public void QueryMemberInfo(string uid)
        {
            // Only writes the UID to the console; no NFC call is made.
            Console.WriteLine("查询会员信息，UID: " + uid);
        }


        /// <summary>
        /// 阿里NFC收银台发起支付
        /// </summary>
        public void NfcCasherPay(string amount, OperateType operate, bool Iscashier, Action<bool, string, string, string> callBack)
        {
            if (!NfcCheck())
            {
                // The callback's four arguments are success, barcode, code type and message; only
                // the message is filled here.
                callBack?.Invoke(false, "", "", "NFC收银台未就绪");
                return;
            }

            try
            {
                var popstatus = "show";
                // Any OperateType value not listed keeps the default "show".
                switch (operate)
                {
                    case OperateType.Pop:
                        popstatus = "pop";
                        break;

                    case OperateType.Update:
                        popstatus = "update";
                        break;

                    case OperateType.Show:
                        popstatus = "show";
                        break;
                }

                var cashier = Iscashier ? "cashier" : "customer";

                // params is serialized to a JSON string first and nested in the outer JSON.
                // tradeNo is a new GUID per call, in "N" format (32 hex digits, no hyphens).
                var alipay = new AlipayNfc
                {
                    @params = new AlipayNfc_Amount
                    {
                        amount = amount,
                        tradeNo = Guid.NewGuid().ToString("N"),
                        enableSendHid = true,
                        cashierType = cashier
                    }.ToJson(),
                    page = "cashier",
                    bpaasExecutor = "nfc",
                    __bpaas_ipc_timeout__ = 30 * 1000,  //设置窗注30s超时
                    operateType = popstatus
                }.ToJson();
                WriteLog("nfc支付请求:" + alipay);
                // Interim updates go to ProcessCallback; the final outcome reaches the caller only
                // through FinishCallback.
                AbcpInvoke.AbcpStartService("YOUR_ABCP_APP_ID", "BPaaSCashier", alipay, ProcessCallback, (code, subCode, subMsg, result) =>
                {
                    FinishCallback(code, subCode, subMsg, result, callBack);
                });
            }
            catch (Exception ex)
            {
                // Covers exceptions thrown while building or sending the request, not failures
                // reported later through the finish callback.
                WriteLog("阿里NFC收银台发起支付异常：" + ex.Message);
                callBack?.Invoke(false, "", "", "NFC收银台发起支付异常");
            }

        }

        private void ProcessCallback(int code, string subCode, string subMsg, string result)
        {
            // 临时状态回调，现无处理
        }

        /// <summary>
        /// Success requires both the outer service code and the inner result.code to be 1000, plus
        /// a non-empty extInfo. Most failures pass empty strings, so callers cannot tell them
        /// apart.
        /// </summary>
        private void FinishCallback(int code, string subCode, string subMsg, string result, Action<bool, string, string,string> callBack)
        {
            WriteLog("阿里NFC收银台回调：" + string.Format("code:{0}|subCode:{1}|subMsg:{2}|result:{3}|", code, subCode, subMsg, result));

            if (code != 1000)
            {
                WriteLog("NFC收银台服务调用失败");
                callBack?.Invoke(false, "", "", "");
                return;
            }
            if (string.IsNullOrEmpty(result))
            {
                    callBack?.Invoke(false, "", "", "");
                    return;
             }
            AlipayNfc_Return alipayResult;
           
            try
            {
                // A parse failure becomes null so that the combined check below handles it like an
                // empty result.
                alipayResult = result.ToObject<AlipayNfc_Return>();
            }
            catch (Exception ex)
            {
                WriteLog("NFC收银台报文解析异常:" + ex.Message);
                alipayResult = null;
            }
            if (alipayResult == null || alipayResult.result == null || string.IsNullOrEmpty(alipayResult.result.extInfo))
            {
                WriteLog("NFC收银台返回对象为空");
                callBack?.Invoke(false, "", "", "NFC收银台返回对象为空");
                return;
            }
            if (alipayResult.result.code != 1000)
            {
                    WriteLog("NFC收银台支付未成功，code:" + alipayResult.result.code);
                    callBack?.Invoke(false, "", "", "");
                    return;
            }
            // extInfo is itself a JSON string and is parsed a second time to get the barcode and
            // code type.
            var cickresults = alipayResult.result.extInfo.ToObject<AlipayNfc_ExtInfo>();
            WriteLog($"回调参数 状态码：{true},barcode:{cickresults.barCode}，codeType：{cickresults.codeType}");
            callBack?.Invoke(true, cickresults.barCode, cickresults.codeType, "");
        }

        private void WriteLog(string msg)
        {
            _logger.Info(msg);
        }

        /// <summary>
        /// 阿里NFC收银台发起取消支付
        /// </summary>
        public void NfcCasherCancelPay()
        {
            try
            {
                WriteLog("阿里NFC收银台发起取消支付");
                // Cancel sends a "pop" operation with an empty amount and HID sending disabled,
                // without calling NfcCheck first.
                var alipay = new AlipayNfc
                {
                    @params = (new AlipayNfc_Amount
                    {
                        amount = "",
                        tradeNo = Guid.NewGuid().ToString("N"),
                        enableSendHid = false
                    }).ToJson(),
                    page = "cashier",
                    bpaasExecutor = "nfc",
                    __bpaas_ipc_timeout__ = 30 * 1000,  //设置窗注30s超时
                    operateType = "pop"
                }.ToJson();
                
                // No progress callback is passed. The outcome is only logged, and the caller is
                // never told whether the cancel succeeded.
                AbcpInvoke.AbcpStartService("YOUR_ABCP_APP_ID", "BPaaSCashier", alipay, null, (code, subCode, subMsg, result) =>
                {
                    
                    if (code == 1000)
                    {
                        WriteLog("阿里NFC收银台取消支付成功");
                    }
                    else
                    {
                        WriteLog("阿里NFC收银台取消支付失败：" + string.Format("code:{0}|subCode:{1}|subMsg:{2}|result:{3}|", code, subCode, subMsg, result));
                       
                    }
                });
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, so a failed cancel is invisible to the
                // caller.
                WriteLog("阿里NFC收银台取消支付异常：" + e.Message);
            }
        }
    }
}
