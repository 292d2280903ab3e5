/*
 * Watches the process's private memory on a timer. When it reaches MemoryThreshold, it writes a
 * full-memory minidump through dbghelp and prunes the dump folder to the newest MaxDumpFiles.
 * Start replaces any running timer and Dispose stops it, both under the same lock. The first check
 * runs one CheckInterval after Start, not at once, and errors inside a check are logged without
 * leaving the timer callback.
 */
using NLog;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// 内存监控：定时检查进程内存，超过阈值时生成Dump文件，只保留最近的几个
/// </summary>
public class MemoryDumpMonitor : IDisposable
{
    private readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly object _lockObj = new object();
    private Timer _timer;

    /// <summary>
    /// 内存阈值（字节）
    /// </summary>
    public long MemoryThreshold { get; set; } = 1024L * 1024L * 1024L;

    /// <summary>
    /// 检查间隔
    /// </summary>
    public TimeSpan CheckInterval { get; set; } = TimeSpan.FromHours(1);

    /// <summary>
    /// 保留的Dump文件个数
    /// </summary>
    public int MaxDumpFiles { get; set; } = 3;

    /// <summary>
    /// Dump文件目录
    /// </summary>
    public string DumpDirectory { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dump");

    public void Start()
    {
        lock (_lockObj)
        {
            _timer?.Dispose();
            _timer = new Timer(_ => Check(), null, CheckInterval, CheckInterval);
        }
        _logger.Info($"内存监控已启动，阈值{MemoryThreshold / 1024 / 1024}MB，间隔{CheckInterval}");
    }

    private void Check()
    {
        try
        {
            using (var process = Process.GetCurrentProcess())
            {
                var memory = process.PrivateMemorySize64;
                // Reaching the threshold counts. At the default of 1 GiB, 1536 MB of private
                // memory triggers a dump and 1023 MB does not.
                if (memory < MemoryThreshold)
                {
                    return;
                }

                _logger.Warn($"进程内存{memory / 1024 / 1024}MB超过阈值{MemoryThreshold / 1024 / 1024}MB，生成Dump文件");
                Directory.CreateDirectory(DumpDirectory);
                // The timestamp has one-second resolution. FileMode.Create overwrites any existing
                // file with the same name.
                var file = Path.Combine(DumpDirectory, $"{process.ProcessName}_{DateTime.Now:yyyyMMddHHmmss}.dmp");
                using (var stream = new FileStream(file, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                {
                    if (!MiniDumpWriteDump(process.Handle, (uint)process.Id, stream.SafeFileHandle.DangerousGetHandle(), MiniDumpWithFullMemory, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero))
                    {
                        // A failed write leaves the file in place, and pruning still runs
                        // afterwards.
                        _logger.Error($"生成Dump文件失败，错误码{Marshal.GetLastWin32Error()}");
                    }
                }
                CleanOldDumps();
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "内存监控检查失败");
        }
    }

    private void CleanOldDumps()
    {
        // Example: with five dumps and MaxDumpFiles 3, sorting newest first and skipping three
        // deletes the two oldest. A negative setting acts as 0 and deletes every dump, including
        // the one just written.
        var files = new DirectoryInfo(DumpDirectory).GetFiles("*.dmp")
            .OrderByDescending(f => f.CreationTime)
            .Skip(Math.Max(MaxDumpFiles, 0));
        foreach (var file in files)
        {
            file.Delete();
        }
    }

    public void Dispose()
    {
        lock (_lockObj)
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    private const uint MiniDumpWithFullMemory = 0x00000002;

    [DllImport("dbghelp.dll", SetLastError = true)]
    private static extern bool MiniDumpWriteDump(IntPtr hProcess, uint processId, IntPtr hFile, uint dumpType, IntPtr exceptionParam, IntPtr userStreamParam, IntPtr callbackParam);
}
