/*
 * Downloads remote files to local paths and reads resource metadata over HTTP, returning empty
 * results instead of requests when offline. DownloadFilesAsync starts one DownloadFileAsync per
 * dictionary entry at once and collects them as they finish. Each download streams into a
 * ".download" temp file inside HttpRetryHelper.ExecuteWithRetryAsync, then swaps it into the
 * target path, and the failure paths delete the temp file. ResourcesExists and GetVersion send
 * HEAD requests through a client from the injected factory, and GetVersion reads version values
 * from response headers.
 */
using Newtonsoft.Json;
using Product.Core.Interfaces;
using Product.Model.Response;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Http.Excep;
using MiveDor.Cashier.Common.Share;
using NLog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Product.Service.Http
{
    public class FileDownloader
    {
        readonly ILogger _logger;
        private readonly IHttpClientFactory _httpClientFactory;
        /// <summary>
        /// Used both for the file stream's buffer and for CopyToAsync, so each read and write moves
        /// up to 81920 bytes.
        /// </summary>
        const int MAX_BUFFER_SIZE = 81920; // 优化缓冲区大小为80KB
        /// <summary>
        /// Response header names read by GetVersion; when a header is absent its version stays an
        /// empty string.
        /// </summary>
        readonly string X_OSS_META_MIN_VERSION = "x-oss-meta-min-version";
        readonly string X_OSS_META_LATEST_VERSION = "x-oss-meta-latest-version";
        private readonly HttpRetryHelper _retryHelper;
        /// <summary>
        /// The factory is used only by the HEAD requests; downloads go through the static
        /// MiveDorHttpClient.HttpClient instead.
        /// </summary>
        public FileDownloader(ILogger logger, IHttpClientFactory httpClientFactory,HttpRetryHelper retryHelper)
        {
        
                _logger = logger;
            _httpClientFactory = httpClientFactory;
            _retryHelper = retryHelper;
        }

        /// <summary>
        /// Keys are source URLs and values are target paths. ToList starts every download at once,
        /// so they run concurrently; the loop then awaits whichever finishes next, so the returned
        /// tasks are in completion order, not dictionary order. Because DownloadFileAsync catches
        /// failures of the retried download and returns an empty string, a failed entry shows up as
        /// a completed task holding "" and does not stop the others.
        /// </summary>
        public async Task<IEnumerable?> DownloadFilesAsync(Dictionary<string, string> dic)
        {
            List<Task<string>> tasks = dic.Select(item =>
            {
                var url = item.Key;
                var filePath = item.Value;
                return DownloadFileAsync(url, filePath);
            }
             ).ToList();

            var results = new List<Task<string>>();
            while (tasks.Count > 0)
            {
                
                Task completedTask = await Task.WhenAny(tasks);

         
                var result = await (Task<string>)completedTask;
                results.Add((Task<string>)completedTask);

                tasks.Remove((Task<string>)completedTask);
            }
            return results;
        }

        /// <summary>
        /// Returns the target path on success and an empty string when offline or when the retried
        /// download fails, so callers check for empty rather than catch.
        /// </summary>
        public async Task<string> DownloadFileAsync(string url, string filePath)
        {
            string tempFilePath;
            //离线则返回空字符串
            if (!GlobalData.Instance.IsOnline)
            {
                return "";
            }
            // Three attempts with a fixed 100 ms pause between them; the pause does not grow
            // because exponential backoff is off.
            RetryPolicyConfig retryPolicy = new RetryPolicyConfig
            {
                MaxAttempts = 3,
                InitialDelayMs = 100,
                UseExponentialBackoff = false
            };
            // Created once, so the 60-minute limit covers all attempts together. It is passed only
            // to CopyToAsync, so it bounds the body copy but not GetAsync.
            TimeSpan timeOut = TimeSpan.FromMinutes(60);
            using var cts = new CancellationTokenSource(timeOut);

            try
            {
                tempFilePath = filePath + ".download";
                try
                {

                    return await _retryHelper.ExecuteWithRetryAsync(operationName: Path.GetFileName(url) + "文件下载", operation: async () =>
                     {
                         try
                         {
                             // 清理可能存在的临时文件
                             if (File.Exists(tempFilePath))
                             {
                                 // Needed because the stream below opens with FileMode.CreateNew,
                                 // which throws if the file already exists, for example one left
                                 // by an earlier attempt.
                                 File.Delete(tempFilePath);
                             }
                             // Each attempt appends a fresh GUID as the v query value, so no two
                             // requests use the same URL, e.g. "file.zip?v=" followed by a new
                             // GUID.
                             var executedUrl = $"{url}?v={Guid.NewGuid()}";
                             _logger.Info("开始下载尝试: " + executedUrl);
                             using (var response = await MiveDorHttpClient.HttpClient.GetAsync(executedUrl, HttpCompletionOption.ResponseHeadersRead))
                             {


                                 // 2. 状态码校验
                                 if (response.StatusCode == HttpStatusCode.NotFound)
                                 {
                                     // HttpRetryHelper does not retry NotFoundException and the
                                     // outer catch does not log it as an error, so a missing
                                     // resource fails on the first attempt without an error entry.
                                     throw new NotFoundException("资源不存在");
                                 }

                                 // 3. 确保成功响应
                                 response.EnsureSuccessStatusCode();

                                 // 4. 获取文件大小（用于可能的进度报告）
                                 var contentLength = response.Content.Headers.ContentLength ?? -1;
                                 _logger.Info($"文件大小: {contentLength} bytes");
                                 // 5. 使用临时文件下载
                                 using (var fileStream = new FileStream(
                                     path: tempFilePath,
                                     mode: FileMode.CreateNew,
                                     access: FileAccess.Write,
                                     share: FileShare.None,
                                     bufferSize: MAX_BUFFER_SIZE,
                                     options: FileOptions.Asynchronous | FileOptions.WriteThrough))
                                 using (var stream = await response.Content.ReadAsStreamAsync())
                                 {
                                     // 使用带缓冲区的异步复制
                                     await stream.CopyToAsync(
                                         destination: fileStream,
                                         bufferSize: MAX_BUFFER_SIZE,
                                         cancellationToken: cts.Token);
                                 }
                             }

                             // 6. 原子性替换文件
                             if (File.Exists(filePath))
                             {
                                 // File.Replace requires an existing destination and File.Move
                                 // fails if one exists, hence the branch.
                                 File.Replace(tempFilePath, filePath, null);
                             }
                             else
                             {
                                 File.Move(tempFilePath, filePath);
                             }

                             // An existing target is replaced in place; a fresh target is moved in.
                             return filePath;
                         }
                         catch
                         {
                             // Removes the partial temp file, then rethrows so the retry helper
                             // decides whether another attempt runs.
                             SafeDeleteFile(tempFilePath);
                             throw;
                         }


                     }, customConfig: retryPolicy);//结束 重试

                }
                catch (Exception ex)
                {
                    // Every failure, NotFound included, ends here as an empty string; only
                    // failures other than NotFound are logged as errors.
                    if (ex is not NotFoundException)
                    {
                        _logger.Error($"所有重试失败: {ex.Message}");
                    }

                    return string.Empty;
                }
                finally
                {
                    // 7. 确保临时文件被清理
                    SafeDeleteFile(tempFilePath);
                }
            }
            finally
            {
                cts?.Dispose();
            }
        }

        // 安全文件删除方法
        private void SafeDeleteFile(string path)
        {
            // Errors are logged at Info and swallowed, so cleanup inside catch or finally blocks
            // does not replace the exception or result already in flight.
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                _logger.Info($"清理文件失败: {path} - {ex.Message}");
            }
        }

        /// <summary>
        /// Sends a HEAD request; any status except 404, including server errors, counts as
        /// existing. Offline always gives false, and network exceptions are not caught here, so
        /// they reach the caller.
        /// </summary>
        public async Task<bool> ResourcesExists(string url)
        {
            if (!GlobalData.Instance.IsOnline)
            {
                return false;
            }
            var client = _httpClientFactory.CreateClient();
            url = await UrlHelper.SetRequestUrl(client, url);
            var request = new HttpRequestMessage(HttpMethod.Head, url);
            var res = await client.SendAsync(request);
            return res.StatusCode != HttpStatusCode.NotFound;
        }
        /// <summary>
        /// Uses the helper's default policy. Takes the first value of each version header, leaving
        /// "" when a header is absent. A 404 throws NotFoundException out of this method, since
        /// nothing here catches it; offline returns two empty strings without sending a request.
        /// </summary>
        public async Task<(string minVer, string latestVer)> GetVersion(string url)
        {
            if (!GlobalData.Instance.IsOnline)
            {
                return ("", "");
            }
            var client = _httpClientFactory.CreateClient();
            url = await UrlHelper.SetRequestUrl(client, url);
            var res = await _retryHelper.ExecuteWithRetryAsync($"获取版本号{url}", async () =>
           {
               var request = new HttpRequestMessage(HttpMethod.Head, url);
               var response = await client.SendAsync(request);
               if (response.StatusCode == HttpStatusCode.NotFound)
               {
                   throw new NotFoundException("资源不存在");
               }
               response.EnsureSuccessStatusCode();
               var minVer = "";
               var latestVer = "";
               if (response.Headers.Contains(X_OSS_META_MIN_VERSION))
               {
                   minVer = response.Headers.GetValues(X_OSS_META_MIN_VERSION).FirstOrDefault();
               }
               if (response.Headers.Contains(X_OSS_META_LATEST_VERSION))
               {
                   latestVer = response.Headers.GetValues(X_OSS_META_LATEST_VERSION).FirstOrDefault();
               }
               return (minVer, latestVer);

           });
            var minVersion = res.Item1;
            var latestVersion = res.Item2;
            _logger.Info($"获取版本号成功: {url} \r\n -minVer: {minVersion} \r\n- latestVer:{latestVersion}");
            return (minVersion, latestVersion);
        }
    }
}
