/*
 * Downloads one URL to a file on the calling thread, reporting progress and the result through
 * callbacks. The headers are read first so the total size can be reported, then the body is copied
 * to disk in 80 KB chunks. A ProcessCallBack that returns true cancels the download and deletes
 * the partial file. Any exception is logged and reported as failure, and a finished download
 * reports the file path.
 */
using System;
using System.IO;
using System.Net.Http;
using NLog;

namespace MiveDor.Cashier.Infrastructure.Http.DownLoad;

/// <summary>
///     HTTP文件下载，边下载边回报进度
/// </summary>
public class HttpDownFile : IHttpDownFile
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// A single client is shared by all instances. Its timeout is infinite, so the client's default
    /// time limit cannot cut off a large download.
    /// </summary>
    private static readonly HttpClient _httpClient = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

    /// <summary>
    ///     下载过程回调：第一个参数null为进度（第二个参数为百分比double），true为下载完成（第二个参数为文件路径），
    ///     false为下载失败（第二个参数为错误信息）；回调返回true时取消下载
    /// </summary>
    public Func<bool?, object, bool> ProcessCallBack { get; set; }

    /// <summary>
    ///     取得文件总大小（字节）后回调
    /// </summary>
    public Action<long> GetTotalSizeCallBack { get; set; }

    /// <summary>
    ///     下载文件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="path"></param>
    public void DownLoadFile(string url, string path)
    {
        var cancelled = false;
        try
        {
            // ResponseHeadersRead returns once the headers arrive, so the body streams to disk
            // instead of being buffered in memory first.
            using (var response = _httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult())
            {
                // A non-success status throws here and takes the failure path in the catch below.
                response.EnsureSuccessStatusCode();
                // -1 means the server sent no Content-Length. In that case no progress is
                // reported, but completion still is.
                var totalSize = response.Content.Headers.ContentLength ?? -1;
                GetTotalSizeCallBack?.Invoke(totalSize);

                using (var stream = response.Content.ReadAsStreamAsync().GetAwaiter().GetResult())
                using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    var buffer = new byte[81920];
                    long downSize = 0;
                    double lastPercent = -1;
                    int read;
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        fileStream.Write(buffer, 0, read);
                        downSize += read;
                        if (totalSize <= 0)
                        {
                            continue;
                        }

                        // The percentage is rounded to two decimals: 81,920 of 1,000,000 bytes
                        // gives 8.19.
                        var percent = Math.Round(downSize * 100.0 / totalSize, 2);
                        // Chunks that leave the rounded percentage unchanged do not call the
                        // callback.
                        if (percent == lastPercent)
                        {
                            continue;
                        }

                        lastPercent = percent;
                        if (ProcessCallBack != null && ProcessCallBack(null, percent))
                        {
                            cancelled = true;
                            break;
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, $"下载文件失败：{url}");
            ProcessCallBack?.Invoke(false, ex.Message);
            return;
        }

        // Deletion runs only after the using blocks have closed the file, because it was opened
        // with FileShare.None.
        if (cancelled)
        {
            _logger.Info($"下载已取消：{url}");
            TryDelete(path);
            return;
        }

        ProcessCallBack?.Invoke(true, path);
    }

    private static void TryDelete(string path)
    {
        try
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        catch (Exception ex)
        {
            _logger.Warn(ex, $"删除未下载完的文件失败：{path}");
        }
    }
}
