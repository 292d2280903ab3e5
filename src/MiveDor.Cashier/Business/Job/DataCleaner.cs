/*
 * Deletes old local log and cache files once per Start call, on a task so Start returns without
 * waiting. Each log directory keeps only its newest files by last write time. ClearOldDates then
 * trims each order-type folder under logs/cody/swap to its three latest date folders and three
 * newest loose files. ClearFilesOf and ClearOldDates each catch their own errors, so one failing
 * directory does not stop the next step.
 */
using NLog;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Services;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.IO;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Business.Job
{
    /// <summary>
    /// 本地日志和缓存数据清理
    /// </summary>
    public class DataCleaner : IServiceManager
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Reports a fixed running status; Restart and Stop take no action, so a pass already
        /// started is not cancelled.
        /// </summary>
        public ServiceStatus Status => ServiceStatus.Running_Started;
        public void Restart(Action onRestarted)
        { }

        public void Start(Action onStarted)
        {
            logger.Info(LangManager.GetInstance().GetLangByKey("Local_logs_and_cache_data_cleaning_is_enabled"));
            Task.Factory.StartNew(() =>
            {
                try
                {
                    ClearFilesOf("logs/api/print", 1);
                    ClearFilesOf("logs/cody/print", 1);
                    ClearFilesOf("logs/program", 1);
                    // The mqtt directory keeps its 30 newest files; the other directories keep
                    // only one.
                    ClearFilesOf("logs/mqtt", 30);
                    ClearFilesOf("logs/invocation_error", 1);
                    ClearOldDates();
                }
                catch (Exception ex)
                {
                    //托管发生异常 Managed exception
                    ExceptionHandler.Handle(ex, LangManager.GetInstance().GetLangByKey("Local_log_cache_cleaning"));
                }
            });
        }

        /// <summary>
        /// Deletes every file in the top-level directory except the newest
        /// reserveCountFromNewerFile. Subdirectories and their files are not touched, because
        /// GetFiles lists the top level only. A relative path is resolved against the application
        /// folder, and a missing directory is skipped.
        /// </summary>
        private static void ClearFilesOf(string path, int reserveCountFromNewerFile)
        {
            try
            {
                var absolutePath = Path.IsPathRooted(path) ? path : FileUtil.GetAppAbsolutePath(path);
                if (!Directory.Exists(absolutePath))
                {
                    return;
                }

                var dir = new DirectoryInfo(absolutePath);
                // Sorted newest first, so the indexes below the reserve count are the files kept.
                // Example: reserve 1 with four files deletes indexes 1 to 3 and leaves the most
                // recent.
                var filesToDel = dir.GetFiles().ToList().OrderByDescending(i => i.LastWriteTime);
                // A negative reserve is treated as zero, which deletes every file.
                var reserveCount = reserveCountFromNewerFile < 0 ? 0 : reserveCountFromNewerFile;
                for (int i = reserveCount; i < filesToDel.Count(); i++)
                {
                    var file = filesToDel.ElementAt(i);
                    if (!file.Exists) continue;

                    //删除缓存文件
                    file.Delete();

                    logger.Info($"{LangManager.GetInstance().GetLangByKey("cache_deleted")}：{file.FullName}, {LangManager.GetInstance().GetLangByKey("last_modified_date")}:{file.LastWriteTime.ToDateTimeString()}");
                }
            }
            catch (Exception ex)
            {
                //托管发生异常 Managed exception
                ExceptionHandler.Handle(ex, $"{LangManager.GetInstance().GetLangByKey("execute")}[{path}]{LangManager.GetInstance().GetLangByKey("Clean_up_history_logs_and_cache_failed")}");//执行【{path}】清除历史日志和缓存失败。
            }
        }

        public void Stop(Action onStopped)
        {
        }

        /// <summary>
        /// 清理swap目录中更早的日期子目录（仅保留最近3天）
        /// </summary>
        private void ClearOldDates()
        {
            try
            {
                var swapDirAbsolutePath = FileUtil.GetAppAbsolutePath("logs/cody/swap");
                if (!Directory.Exists(swapDirAbsolutePath))
                {
                    return;
                }

                // 遍历 swap 底下的单据目录
                foreach (var orderTypeDir in Directory.GetDirectories(swapDirAbsolutePath))
                {
                    // 固定子目录 printorder 下按日期分文件夹，如 printorder/2022-09-21
                    var printorderPath = Path.Combine(orderTypeDir, @"printorder");
                    if (Directory.Exists(printorderPath))
                    {
                        // Folder names are sorted as ordinal strings, which matches date order
                        // only while names are zero-padded year-month-day. Example: five folders
                        // delete the two lowest-sorted and keep three.
                        var datedirs = Directory.GetDirectories(printorderPath).OrderBy(p => p).ToList();
                        if (datedirs.Count > 3)
                        {
                            foreach (var deldir in datedirs.Take(datedirs.Count - 3))
                            {
                                // The recursive delete removes each date folder with all its
                                // contents.
                                Directory.Delete(deldir, true);
                                logger.Debug($"delete directory {deldir}");
                            }
                        }

                        // 然后再清理最近三天外的订单文件
                        ClearFilesOf(FileUtil.GetAppAbsolutePath(orderTypeDir, "/printorder"), 3);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop, so order-type folders after the failing one are
                // left for a later pass.
                ExceptionHandler.Handle(ex, $"{LangManager.GetInstance().GetLangByKey("execute")}目录swap清理失败。");//【swap】cache_cleaning_fail
            }
        }
    }
}
