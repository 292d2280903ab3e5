/*
 * Handles an unhandled exception according to its type. When the exception or its direct inner
 * exception is an OutOfMemoryException, GetDetailedMemoryInfo gathers readings from the current
 * process, the GC and performance counters into a MemoryInfo. That snapshot is formatted into one
 * report, logged as fatal and sent through the injected notice service. Any other exception is
 * logged as an error together with the thread type.
 */
using NLog;
using MiveDor.Cashier.Common.Interface;
using System;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Management;
using System.Text;

namespace MiveDor.Cashier.Client.Monitor
{
    public class OOMExceptionHandler
    {
        private readonly IWaringNotice _instantMsgService;
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public OOMExceptionHandler(IWaringNotice waringNotice)
        {
            _instantMsgService = waringNotice;
        }

        public void HandleOOMException(Exception ex, string threadType)
        {
            // Only the exception and one level of InnerException are checked; a null ex goes to
            // the else branch, where the null-conditional leaves the message part empty.
            if (ex is OutOfMemoryException || ex?.InnerException is OutOfMemoryException)
            {
                var memoryInfo = GetDetailedMemoryInfo();

                var logMessage = new System.Text.StringBuilder();
                logMessage.AppendLine($"【当前内存使用】: {memoryInfo.CurrentMemoryMB} MB");
                logMessage.AppendLine($"【历史峰值内存】: {memoryInfo.PeakMemoryMB} MB");
                logMessage.AppendLine($"【发生线程类型】: {threadType}");
                logMessage.AppendLine($"【系统可用内存】: {memoryInfo.AvailablePhysicalMB} MB");
                logMessage.AppendLine($"【进程地址空间】: {(Environment.Is64BitProcess ? "64位" : "32位")}");
                logMessage.AppendLine($"【虚拟内存限制】: {memoryInfo.VirtualMemoryLimitMB} MB");
                logMessage.AppendLine($"【LOH当前大小】: {memoryInfo.LOHSizeMB} MB");
                logMessage.AppendLine($"【GC第0代回收】: {memoryInfo.GCGen0Collections} 次");
                logMessage.AppendLine($"【GC第1代回收】: {memoryInfo.GCGen1Collections} 次");
                logMessage.AppendLine($"【GC第2代回收】: {memoryInfo.GCGen2Collections} 次");

                _logger.Fatal(logMessage.ToString());
                // The report text is built once and reused for the log and the notice; the notice
                // call's result is not awaited.
                _instantMsgService.NoticeMSgAsync(logMessage.ToString(), true);
            }
            else
            {
                _logger.Error(ex, "未处理异常,线程类型" + threadType + "：" + ex?.Message);
            }
        }
        // 详细内存信息获取方法
        private MemoryInfo GetDetailedMemoryInfo()
        {
            // The Process object is disposed once the snapshot is built; its ProcessName is also
            // used to select the LOH counter instance.
            using (var process = Process.GetCurrentProcess())
            {
                var info = new MemoryInfo();

                // 基础内存信息
                info.CurrentMemoryMB = process.PrivateMemorySize64 / 1024 / 1024;
                // Current uses private bytes and peak uses peak working set, two different
                // measures, each truncated to whole MB by integer division; the virtual limit set
                // next is a fixed figure, 8×1024×1024 = 8,388,608 MB for 64-bit and 2,048 MB for
                // 32-bit.
                info.PeakMemoryMB = process.PeakWorkingSet64 / 1024 / 1024;

                // 虚拟内存限制
                info.VirtualMemoryLimitMB = Environment.Is64BitProcess
                    ? 8L * 1024 * 1024
                    : 2 * 1024;

                // GC信息
                info.GCGen0Collections = GC.CollectionCount(0);
                // Collection counts are cumulative since the process started.
                info.GCGen1Collections = GC.CollectionCount(1);
                info.GCGen2Collections = GC.CollectionCount(2);

                // LOH信息 (CLR 4.0+)
                try
                {
                    // Any exception while creating or reading this counter leaves LOHSizeMB at -1,
                    // so the report is still produced.
                    using (var perfCounter = new PerformanceCounter(
                        ".NET CLR Memory", "Large Object Heap size", process.ProcessName))
                    {
                        // The counter value is in bytes, cast to long and then divided down to
                        // whole MB.
                        info.LOHSizeMB = (long)perfCounter.NextValue() / 1024 / 1024;
                    }
                }
                catch
                {
                    info.LOHSizeMB = -1; // 无法获取
                }

                // 系统内存信息
                try
                {
                    using (var perfCounter = new PerformanceCounter(
                        "Memory", "Available MBytes"))
                    {
                        // This counter already reports megabytes, so no division is applied; -1 in
                        // the catch marks it as unavailable.
                        info.AvailablePhysicalMB = (long)perfCounter.NextValue();
                    }
                }
                catch
                {
                    info.AvailablePhysicalMB = -1;
                }

                return info;
            }
        }
    }
    /// <summary>
    /// Holds the values gathered for one out-of-memory report; sizes are whole megabytes, and -1 in
    /// LOHSizeMB or AvailablePhysicalMB means that counter could not be read.
    /// </summary>
    public class MemoryInfo
    {
        public long CurrentMemoryMB { get; set; }
        public long PeakMemoryMB { get; set; }
        public long AvailablePhysicalMB { get; set; }
        public long VirtualMemoryLimitMB { get; set; }
        public long LOHSizeMB { get; set; }
        public int GCGen0Collections { get; set; }
        public int GCGen1Collections { get; set; }
        public int GCGen2Collections { get; set; }
    }
}
