/*
 * Wraps one shared HttpClient for every API call and file download. SendAsync returns early when
 * GlobalData reports offline. Otherwise it adds the JSON body, the caller's headers and the login
 * token, then sends through SendHttpDnsRequestAsync, which swaps the host name for an IP from
 * HttpDnsService. Afterwards it reports the timing to NetworkAccessCounter and logs the exchange.
 * LcPostAsync builds on SendAsync to parse typed replies that carry business status codes, and
 * DownloadAsync streams files to disk with at most three running at once.
 */
using Newtonsoft.Json;
using NLog;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http.Excep;
using MiveDor.Cashier.Common.Model.Pay;
using MiveDor.Cashier.Common.Share;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Common.Http
{
    public class MiveDorHttpClient
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Created once in the static constructor and reused by every call, so its handler settings
        /// and 15-second Timeout apply to every send.
        /// </summary>
        private static readonly HttpClient _httpClient;
        /// <summary>
        /// Assigned from outside; SendAsync invokes it with a message when a reply comes back as
        /// 401.
        /// </summary>
        public static Action<string> UnauthorizedCallback;
        // 新增下载限流控制
        private static readonly SemaphoreSlim _downloadThrottle = new SemaphoreSlim(3, 3); // 最大3并发

        // 全局共享的 HttpClient 实例（静态链接库可使用静态成员）
        public static System.Net.Http.HttpClient HttpClient
        {
            // Exposes the same shared instance, so settings changed through it affect every call.
            get { return _httpClient; }
        }

        /// <summary>
        /// 静态构造函数（类级别初始化）
        /// </summary>
        static MiveDorHttpClient()
        {
            // Process-wide ServicePointManager settings: no Expect: 100-continue handshake before
            // a body is sent, and no Nagle batching of small packets.
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.UseNagleAlgorithm = false;

            // With redirects off, a 3xx reply comes back as it is, and EnsureSuccessStatusCode in
            // SendAsync treats it as a failure. With cookies off, nothing is stored or sent
            // automatically between calls.
            _httpClient = new HttpClient(new HttpClientHandler
            {
                UseCookies = false,// 禁用自动管理 Cookie，优化性能
                AllowAutoRedirect = false // 根据需求开启/关闭自动重定向，生产环境建议开启（台牌）
            });

            // 设置默认超时
            _httpClient.Timeout = TimeSpan.FromSeconds(15);
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        public static async Task<string> SendAsync(
            HttpMethod httpMethod,
            string url, string content = "", Dictionary<string, string> headers = null)
        {
            // 新增离线状态检查
            if (!GlobalData.Instance.IsOnline) // 更简洁的访问方式
            {
                // Returns before any timing or logging, so offline calls are neither counted nor
                // logged; LcPostAsync treats this empty string as an empty response.
                return "";
            }

            var stopwatch = Stopwatch.StartNew();
            // Taken before sending; it becomes the StartTime of the counter record and the time
            // shown in the log.
            var Now = DateTime.Now; // 统一时区时间戳
            string responseBody = string.Empty;
            HttpResponseMessage response = null;
            Exception exception = null;
            HttpStatusCode? statusCode = null;
            string responseHeaders = string.Empty;
            // Sets the process-wide per-host connection limit on every call.
            ServicePointManager.DefaultConnectionLimit = 60;
            // Stays true unless the status check passes, so the counter records timeouts,
            // exceptions and non-2xx replies alike as errors.
            bool hasErr = true;
            try
            {
                var request = new HttpRequestMessage(httpMethod, url);

                // 分离请求体和请求头处理
                if (!string.IsNullOrEmpty(content))
                {
                    // The body is always sent as UTF-8 application/json; a null or empty content
                    // sends no body.
                    request.Content = new StringContent(
                        content,
                        Encoding.UTF8,
                        "application/json");
                }

                // 处理请求头
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        // A header that the request header collection rejects, such as a content
                        // header, is dropped without an error.
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }

                // An Authorization header supplied by the caller wins; otherwise the login token
                // is attached only when IsLogin holds.
                if (Global.Global.IsLogin && !request.Headers.Contains("Authorization"))
                {
                    request.Headers.TryAddWithoutValidation("Authorization", Global.Global.UserInfo.loginToken);
                }
                // 发送请求
                response = await SendHttpDnsRequestAsync(request);
                // 处理内容
                responseBody = await response.Content.ReadAsStringAsync();
                // 统一异常抛出
                response.EnsureSuccessStatusCode();

                // 记录成功状态
                statusCode = response.StatusCode;
                // Reached only after EnsureSuccessStatusCode passes, so failed calls log an empty
                // response-header section.
                responseHeaders = FormatHeaders(response.Headers);
                hasErr = false;
            }
            catch (HttpRequestException e)
            {
                exception = e;
                // The body was read before the status check, so for a non-2xx reply both the
                // status and the error body reach the log. response is null when the failure came
                // before any reply.
                statusCode = response?.StatusCode;
                if (statusCode == HttpStatusCode.Unauthorized)
                {
                    UnauthorizedCallback?.Invoke("登录超时");
                }
            }
            catch (TaskCanceledException e)
            {
                // Raised when the client's 15-second Timeout, or the token created in
                // SendHttpDnsRequestAsync, cancels the call.
                exception = e;
            }
            catch (Exception e)
            {
                exception = e;
            }
            finally
            {
                stopwatch.Stop();
                // Domain is set to the full URL, so NetworkAccessCounter's word filter applies to
                // the path as well as the host.
                NetworkAccessCounter.Instance.AddRecord(new Model.HttpRequestInfo
                {
                    Domain = url,
                    StartTime = Now,
                    TotalMs = stopwatch.ElapsedMilliseconds,
                    AccessErr = hasErr,
                });
                // 简化后的日志记录方法
                LogRequestDetails(httpMethod, Now, url, content, headers, statusCode,
                    responseHeaders, responseBody, exception, stopwatch.Elapsed);
            }
            // Any caught exception, including a non-2xx status, yields an empty string, the same
            // value as the offline case.
            return exception == null ? responseBody : string.Empty;
        }

        /// <summary>
        /// Posts JSON and never returns null. Success is true only when both status codes are 01
        /// and the whole body deserializes into T; otherwise the default Result comes back carrying
        /// the codes and a message.
        /// </summary>
        public static async Task<T> LcPostAsync<T>(string url, string content)
    where T : LcBase, new()
        {
            var stopwatch = Stopwatch.StartNew();
            // The failure value returned on every early exit; its message is overwritten once the
            // cause is known.
            T Result = new T() { Success = false, ReturnMsg = "网络异常" };

            try
            {
                var responseJson = await SendAsync(HttpMethod.Post, url, content);
                // SendAsync gives an empty string for offline, failed and non-2xx calls, as well
                // as for an empty success body, so all of these end here.
                if (string.IsNullOrEmpty(responseJson))
                {
                    _logger.Warn($"返回空响应 | URL:{url}");
                    return Result;
                }

                // 初步解析获取公共状态
                var baseResponse = JsonConvert.DeserializeObject<LcBase>(responseJson);
                // A body holding the JSON literal null deserializes to null and ends here.
                if (baseResponse == null)
                {
                    _logger.Error($"基础响应解析失败 | Response:{responseJson}");
                    return Result;
                }

                // The codes are copied before the success check, so a business failure still
                // returns them to the caller.
                Result.ReturnCode = baseResponse.ReturnCode;
                Result.ResultCode = baseResponse.ResultCode;
                Result.ReturnMsg = baseResponse.ReturnMsg;

                // 验证是否成功状态
                if (!IsBusinessSuccess(baseResponse))
                {
                    return Result;
                }

                // 反序列化为目标类型
                try
                {
                    // The body is parsed a second time, as the full type, only after the shared
                    // fields pass, so payload-shape errors on failed replies are never reached.
                    var target = JsonConvert.DeserializeObject<T>(responseJson);
                    if (target == null)
                    {
                        _logger.Error($"完整响应解析失败 | Response:{responseJson}");
                        return Result;
                    }

                    // Set here rather than taken from the body, so callers can test this one flag.
                    target.Success = true;
                    return target;
                }
                catch (JsonException ex)
                {
                    _logger.Error(ex, $"响应反序列化异常 | Response:{responseJson}");
                    Result.ReturnMsg = "响应数据格式异常";
                    return Result;
                }
            }
            catch (HttpRequestException e)
            {
                // These catches turn anything that escapes into a failed Result, so callers
                // receive a T instead of an exception.
                _logger.Error(e, $"请求通信失败 | URL:{url}");
                Result.ReturnMsg = "请求通信失败";
                return Result;
            }
            catch (Exception e)
            {
                _logger.Error(e, $"请求异常 | URL:{url}");
                Result.ReturnMsg = ("请求异常");
                return Result;
            }
            finally
            {
                stopwatch.Stop();
                _logger.Info($"接口调用 | URL:{url} 耗时:{stopwatch.ElapsedMilliseconds}ms");
            }
        }

        // 辅助方法：判断业务成功状态
        private static bool IsBusinessSuccess(LcBase response)
        {
            // Both codes must equal the string 01; a null code fails the test, so a reply missing
            // either field counts as a business failure.
            return response.ReturnCode==("01") && response.ResultCode==("01");
        }

        // 格式化响应头
        private static string FormatHeaders(IEnumerable<KeyValuePair<string, IEnumerable<string>>> headers)
        {
            // Writes one line per header with its values joined by commas; for example, a header
            // with values a and b prints as Name: a, b.
            return headers == null ? "无" :
                   string.Join("\n", headers.Select(h => $"{h.Key}: {string.Join(", ", h.Value)}"));
        }
        private static void LogRequestDetails(
    HttpMethod httpMethod,
    DateTime Now,
    string url,
    string requestBody,
    Dictionary<string, string> requestHeaders,
    HttpStatusCode? statusCode,
    string responseHeaders,
    string responseBody,
    Exception exception,
    TimeSpan duration)
        {
            // Request headers pass through FilterSensitiveHeaders, so credentials are masked, and
            // a null header dictionary prints as 无. A missing status prints 无响应, while a present
            // one prints as number and name, for example 401 Unauthorized.
            var logBuilder = new StringBuilder()
                .AppendLine("\n=================== 请求详情 ===================")
                .AppendLine($"【请求时间】{Now:yyyy-MM-dd HH:mm:ss.fff}")
                .AppendLine($"【耗时】{duration.TotalMilliseconds}ms")
                .AppendLine($"【方法】{httpMethod}")
                .AppendLine($"【URL】{url}")
                .AppendLine($"【请求头】\n{((requestHeaders.FilterSensitiveHeaders()?.Select(h => $"{h.Key}: {h.Value}")) is { } filtered ? string.Join("\n", filtered) : "无")}")
                .AppendLine($"【请求体】\n{requestBody ?? "无"}")
                .AppendLine("------------------------------------------------")
                .AppendLine($"【响应状态】{(statusCode?.ToString() is string code ? $"{(int)statusCode} {statusCode}" : "无响应")}")
                .AppendLine($"【响应头】\n{responseHeaders ?? "无"}")
                .AppendLine($"【响应体】\n{responseBody ?? "无"}")
                .AppendLine("================================================");

            // Failures are logged at Error level with the exception attached and its type, message
            // and stack trace appended; successes are logged at Info.
            if (exception != null)
            {
                logBuilder.AppendLine($"【异常类型】{exception.GetType().Name}")
                          .AppendLine($"【异常信息】{exception.Message}")
                          .AppendLine($"【堆栈跟踪】\n{exception.StackTrace}");
                _logger.Error(exception, logBuilder.ToString());
            }
            else
            {
                _logger.Info(logBuilder.ToString());
            }
        }

        /// <summary>
        /// 下载方法
        /// </summary>
        public static async Task<bool> DownloadAsync(string url, string filePath, TimeSpan timeSpan)
        {
            // The wait sits outside try, so the Release in finally runs only after a slot was
            // actually taken; at most three downloads run at once.
            await _downloadThrottle.WaitAsync();
            var stopwatch = new Stopwatch();
            bool isSuccess = false;
            stopwatch.Start();

            try
            {
                using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
                _logger.Info($"开始下载: {url}");
                // When the host resolves through HttpDnsService, the request goes to the chosen IP
                // and keeps the name in the Host header; otherwise the original URL is used.
                var originalHost = UrlHelper.GetDomainFromUrlHost(url);
                if (!string.IsNullOrEmpty(originalHost))
                {
                    var ips = await HttpDnsService.ResolveAsync(originalHost, true);
                    var ip = UrlHelper.SelectOptimalIp(ips);
                    if (!string.IsNullOrEmpty(ip))
                    {
                        request.RequestUri = new Uri(UrlHelper.ReplaceDomainWithIp(url, ip));
                        request.Headers.Host = originalHost;
                    }
                }

                // One token covers both the wait for headers and the body copy below, so timeSpan
                // bounds the whole transfer.
                using var cts = new CancellationTokenSource(timeSpan);
                // ResponseHeadersRead returns as soon as the headers arrive, so the body streams
                // to disk instead of being buffered in memory.
                using var response = await _httpClient.SendAsync(request,
                    HttpCompletionOption.ResponseHeadersRead, // 立即开始流式传输
                    cts.Token).ConfigureAwait(false);

                response.EnsureSuccessStatusCode();
                // -1 when the server sends no Content-Length; the value is used only for logging.
                var contentLength = response.Content.Headers.ContentLength ?? -1;
                _logger.Info($"文件大小: {contentLength} bytes");
                // 创建目标目录
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));

                // 先删除已存在文件（确保原子性操作）
                if (File.Exists(filePath))
                {
                    // The old file is removed before writing, so if this download then fails, the
                    // cleanup below leaves no file at filePath at all.
                    File.Delete(filePath);
                }


                // 使用异步文件流
                using var fileStream = new FileStream(
                    filePath,
                    FileMode.Create,
                    FileAccess.Write,
                    FileShare.None,
                    16384, // 使用最优缓冲区大小
                    FileOptions.WriteThrough | FileOptions.Asynchronous);

                // 使用16KB缓冲区复制流（优化IO效率）
                using var contentStream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                // The same token applies here, so a stalled transfer is cancelled when timeSpan
                // runs out and is handled as a timeout.
                await contentStream.CopyToAsync(fileStream, 16384, cts.Token).ConfigureAwait(false);

                isSuccess = true;
                _logger.Info($"下载完成: {url}");
            }
            catch (OperationCanceledException e)
            {
                // Catches the timeout as well, because TaskCanceledException derives from
                // OperationCanceledException.
                _logger.Error($"请求超时 [{url}]: {e.Message}");
                isSuccess = false;
            }
            catch (HttpRequestException e)
            {
                _logger.Error(e, $"{url}下载异常");
                isSuccess = false;
            }
            catch (IOException ex)
            {
                _logger.Error($"磁盘IO错误 [{filePath}]: {ex.Message}");
                isSuccess = false;
            }
            catch (Exception ex)
            {
                _logger.Error($"未知错误 [{url}]: {ex}");
                isSuccess = false;
            }
            finally
            {
                stopwatch.Stop();
                // 失败时清理临时文件
                if (!isSuccess && File.Exists(filePath))
                {
                    // Cleanup errors are only logged, so they cannot replace the result or skip
                    // the semaphore release below.
                    try
                    {
                        File.Delete(filePath);
                        _logger.Info($"已清理失败的临时文件: {filePath}");
                    }
                    catch (Exception ex)
                    {
                        _logger.Error($"清理临时文件失败: {ex.Message}");
                    }
                }
                var fileName = Path.GetFileName(url);
                _logger.Info($"文件{fileName}下载{(isSuccess ? "成功" : "失败")}, 耗时: {stopwatch.ElapsedMilliseconds}ms");
                // Released in finally, so every path that took a slot gives it back.
                _downloadThrottle.Release();
            }
            return isSuccess;
        }
        // 主请求方法
        public static async Task<HttpResponseMessage> SendHttpDnsRequestAsync(HttpRequestMessage request)
        {
            // A five-minute cap for this send; the shared client's 15-second Timeout still
            // applies, so the shorter limit ends the call first.
            using var cts = new CancellationTokenSource(TimeSpan.FromMinutes(5));
            // 获取并保存原始主机
            var originalHost = request.RequestUri.Host;
            // The Host header is set to the name before any rewrite, so the clone made in
            // SendWithIpAsync carries it too.
            request.Headers.Host = originalHost;//保存原始主机
            // 如果不是IP地址，使用异步解析
            if (!UrlHelper.IsIpAddress(originalHost))
            {
                // Only host names are resolved; a URL that already holds an IP, or a name that
                // resolves to no addresses, falls through to the plain send.
                var ips = await HttpDnsService.ResolveAsync(originalHost, true);
                if (ips != null && ips.Length > 0)
                {
                    var ip = UrlHelper.SelectOptimalIp(ips);
                    // Sends a rewritten clone; a failure there is rethrown, with no retry through
                    // the original host name.
                    return await SendWithIpAsync(request, originalHost, ip, cts.Token);
                }
            }
            // 回退到原始请求
            return await _httpClient.SendAsync(request, cts.Token);
        }

        // 克隆请求对象
        private static async Task<HttpRequestMessage> CloneRequest(HttpRequestMessage original)
        {
            // Builds a separate message, so the caller's request keeps its original URI.
            var clone = new HttpRequestMessage(original.Method, original.RequestUri);

            // 先复制Content（需要单独复制才能避免GC问题）
            if (original.Content != null)
            {
                // The body is buffered into bytes and its content headers, such as Content-Type,
                // are copied, because the clone needs its own content object.
                clone.Content = new ByteArrayContent(await original.Content.ReadAsByteArrayAsync());
                foreach (var header in original.Content.Headers)
                {
                    clone.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            // 复制请求头
            foreach (var header in original.Headers)
            {
                // Copies the request headers, including Authorization and the Host set earlier.
                clone.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            return clone;
        }

        // 使用IP发送请求
        private static async Task<HttpResponseMessage> SendWithIpAsync(
            HttpRequestMessage request, string originalHost, string ip,
            CancellationToken cancellationToken)
        {
            // 创建新请求（避免修改原始请求）
            var newRequest = await CloneRequest(request);
            // 替换请求URI中的主机部分
            var uriBuilder = new UriBuilder(newRequest.RequestUri)
            {
                Host = ip
            };
            // UriBuilder swaps only the host; the scheme, port, path and query stay the same, so a
            // call to a named host becomes the same call to its IP.
            newRequest.RequestUri = uriBuilder.Uri;
            // 设置Host头（虽然HttpClient可能会忽略它）
            newRequest.Headers.Host = originalHost;
            try
            {
                // 发送请求
                return await _httpClient.SendAsync(newRequest, cancellationToken);
            }
            catch (Exception ex)
            {
                // Logs the IP-based address used and rethrows, so the catch in SendAsync still
                // records the failure.
                _logger.Error(ex, $"HTTPDNS地址 | 请求失败，请求地址:{newRequest.RequestUri},\n错误信息{ex.Message}");
                throw;
            }
        }
    }
}
