/*
 * Makes sure the SFAI component is present under the application's SFAI folder, downloading and
 * unpacking it when it is missing. InitializeSFAIAsync does the work on a background task and
 * returns at once, so callers learn the outcome only through the callback; the progress delegate
 * gets percentage text and stage messages. The download is started through FileDownloadHelper, and
 * a polling loop then waits on a flag that the download's progress lambda clears. Network loss or
 * a timeout ends the wait with a failure callback. The archive is chosen by SfAiDownLoad from the
 * operating system's bitness.
 */
using NLog;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.IO.Compression;
using MiveDor.Cashier.Service.Http;
using System;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.AI
{
    /// <summary>
    /// SFAI组件
    /// </summary>
    public class SFAIService
    {
        private readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();

        public static string SFAIDownLoadUrl = "http://downloads.example/tools/SFAI.zip";

        /// <summary>
        /// x86
        /// </summary>
        const string x86 = "http://downloads.example/tools/SFAI-86.zip";

        /// <summary>
        /// x64
        /// </summary>
        const string x64 = "http://downloads.example/tools/SFAI-64.zip";

        /// <summary>
        /// Relative to the application base directory; InitializeSFAIAsync treats the existence of
        /// this file as meaning the component is installed and skips the download.
        /// </summary>
        public static  string  SFAIDllPath = @"SFAI\SFScalePlugin.exe";

        public static string SfAiDownLoad()
        {
            // Checks the bitness of the operating system, not of the process, so a 32-bit process
            // on 64-bit Windows still gets the x64 archive.
            return (Environment.Is64BitOperatingSystem) ? x64:x86;
        }
      
        
        /// <summary>
        /// 初始化SFAI
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="progress"></param>
        public void InitializeSFAIAsync(Action<bool, string> callback, Action<string> progress = null)
        {
            // Everything runs on a worker task, so this method returns before any check or
            // download happens and never throws to the caller; any exception is turned into a
            // failure callback.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    //如果发现不存在SFAI组件，则需要执行下载
                    if (!System.IO.File.Exists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SFAIDllPath)))
                    {
                        string folderPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SFAI");
                        if (!System.IO.Directory.Exists(folderPath))
                        {
                            System.IO.Directory.CreateDirectory(folderPath);
                        }
                        string downLoadPath = System.IO.Path.Combine(folderPath, "SFAI.zip");
                        // Shared between this task and the download progress lambda: the lambda
                        // clears it once the received bytes equal the total, which ends the wait
                        // loop below.
                        bool downLoading = true;
                        if (!MiveDor.Cashier.Common.Global.GlobalData.Instance.IsInternetConnected)
                        {
                            callback?.Invoke(false, "当前网络不可用");
                            downLoading = false;
                            return;
                        }
                        //下载
                        string downLoadUrl = SfAiDownLoad();
                        _logger.Info("开始下载SFAI组件，下载地址" + downLoadUrl);
                        FileDownloadHelper.FileDownloadToLocal(downLoadUrl, downLoadPath, (s, maxValue) =>
                        {
                            // Percentage of the archive received, e.g. 512 of 2048 bytes gives
                            // 25.0, shown as "25.00%".
                            double bfbvalue = ((double)maxValue.BytesReceived * 100) / maxValue.TotalBytesToReceive;
                            // Completion is detected only by exact equality of received and total
                            // byte counts, and only when the progress lambda runs.
                            if (maxValue.BytesReceived == maxValue.TotalBytesToReceive)
                            {
                                progress?.Invoke("下载完成");
                                downLoading = false;
                            }
                            else
                            {
                                string progressValue = bfbvalue.ToString("F2") + "%";
                                progress?.Invoke(progressValue);
                            }
                        }, null);
                        //监听网络情况
                        int timer = 0;
                        // Polls once a second until the flag is cleared; it checks connectivity on
                        // each pass so a dropped network ends the wait early with a failure
                        // callback.
                        while (downLoading)
                        {
                            if (!MiveDor.Cashier.Common.Global.GlobalData.Instance.IsInternetConnected)
                            {
                                callback?.Invoke(false, "当前网络不可用");
                                downLoading = false;
                                return;
                            }
                            System.Threading.Thread.Sleep(1000);
                            timer++;
                            // The counter rises once per one-second sleep, so the download gets
                            // about 1201 seconds, roughly 20 minutes, before it is reported as
                            // failed.
                            if (timer > 1200)
                            {
                                downLoading = false;
                                progress?.Invoke("下载失败");
                                callback?.Invoke(false, "下载失败");
                                return;
                            }
                        }
                        progress?.Invoke("正在安装");
                        // Unpacks into the same SFAI folder; the next call skips the download only
                        // if the archive yields the file at SFAIDllPath.
                        CompressionUtil.Decompress(downLoadPath, folderPath);
                        // Success is reported before the archive is removed, and a failure to
                        // delete it is only logged, so it does not change the result.
                        callback?.Invoke(true, "安装成功");
                        try
                        {
                            System.IO.File.Delete(downLoadPath);
                        }
                        catch (Exception)
                        {
                            _logger.Warn("SFAI压缩包清理失败");
                        }
                    }
                    else
                    {
                        progress?.Invoke("正在初始化");
                        callback?.Invoke(true, "正在初始化");
                    }

                }
                catch (Exception)
                {
                    callback?.Invoke(false, "SFAI初始化异常");
                    GlobalNfc.NfcStatus = NfcStatus.Error;
                }
            });
        }
    }
}
