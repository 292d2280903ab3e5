/*
 * Sends HTTP requests synchronously with HttpWebRequest. SendRequest does the work, and Get, Post,
 * PostJson and HttpPostMiveDor are thin wrappers over it. Each response's status code is saved per
 * thread, so GetLastHttpStatusCode returns the status of the latest request made on the calling
 * thread. The class also resolves redirects and downloads files to disk through a temporary file,
 * with a thread-pool wrapper for the download.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Infrastructure.Extensions;
using Newtonsoft.Json;
using NLog;

namespace MiveDor.Cashier.Infrastructure.Http
{
    /// <summary>
    /// 同步http请求
    /// </summary>
    public class HttpRequestUtil : HttpRequestUtilBase
    {
        private static readonly Logger s_logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 默认超时（秒）
        /// </summary>
        private const int DefaultTimeoutSeconds = 15;

        /// <summary>
        /// 当前线程上一次请求的http状态码
        /// </summary>
        private static readonly ThreadLocal<HttpStatusCode> _lastStatusCode = new ThreadLocal<HttpStatusCode>();

        /// <summary>
        /// 当前线程上一次请求的http状态码
        /// </summary>
        public static HttpStatusCode GetLastHttpStatusCode()
        {
            return _lastStatusCode.Value;
        }

        /// <summary>
        /// 发送请求，返回响应内容；后台返回错误状态时也返回其响应内容，网络错误时抛出WebException
        /// </summary>
        /// <param name="method">GET、POST、PUT、DELETE</param>
        /// <param name="url">地址</param>
        /// <param name="queryString">拼接到地址后的参数</param>
        /// <param name="body">请求内容</param>
        /// <param name="contentType">内容类型</param>
        /// <param name="headers">请求头</param>
        /// <param name="httpTimeout">超时（秒），小于等于0时为15秒</param>
        /// <param name="readWriteTimeout">读写超时（秒），小于等于0时为15秒</param>
        /// <param name="securityProtocol">要启用的TLS版本</param>
        public static string SendRequest(string method, string url, IDictionary<string, string> queryString = null,
            string body = null, string contentType = null, IDictionary<string, string> headers = null,
            int httpTimeout = -1, int readWriteTimeout = -1, SecurityProtocolType? securityProtocol = null)
        {
            if (queryString != null && queryString.Count > 0)
            {
                // Uses '&' when the URL already has a query part and '?' otherwise, so "a?x=1"
                // keeps x=1 and gets the new pairs after it.
                url += (url.Contains("?") ? "&" : "?") + queryString.ToHttpKeyValueString();
            }
            if (securityProtocol.HasValue)
            {
                // This is a process-wide setting, and it only ever adds protocols. Once enabled, a
                // protocol stays enabled for every later request.
                ServicePointManager.SecurityProtocol |= securityProtocol.Value;
            }

            BeforeSend?.Invoke(method, url);
            var requestId = GenerateRequestId();
            LogSend(requestId, method, url, body);

            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            // Seconds become milliseconds, so 0 or -1 gives 15000 ms.
            request.Timeout = (httpTimeout > 0 ? httpTimeout : DefaultTimeoutSeconds) * 1000;
            request.ReadWriteTimeout = (readWriteTimeout > 0 ? readWriteTimeout : DefaultTimeoutSeconds) * 1000;
            // Setting Proxy to null bypasses the system proxy unless the debug setting allows it.
            if (!ApplicationConfig.Debug.AllowHttpProxy) request.Proxy = null;
            AddAppInfoToHeader(request);
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    // User-Agent is a restricted header for HttpWebRequest and has to be set
                    // through its property, not through the Headers collection.
                    if ("User-Agent".Equals(header.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        request.UserAgent = header.Value;
                    }
                    else
                    {
                        request.Headers[header.Key] = header.Value;
                    }
                }
            }

            // Timing starts before the body is written, so the logged time includes the upload.
            var stopwatch = Stopwatch.StartNew();
            try
            {
                // A body passed with GET is left out of the request without any error.
                if (body != null && !"GET".Equals(method, StringComparison.OrdinalIgnoreCase))
                {
                    request.ContentType = contentType ?? HttpContentType.Json.GetName();
                    var bytes = Encoding.UTF8.GetBytes(body);
                    // ContentLength counts UTF-8 bytes, not characters, so "中" counts as 3.
                    request.ContentLength = bytes.Length;
                    using (var stream = request.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    _lastStatusCode.Value = response.StatusCode;
                    var result = ReadBody(response);
                    LogResponse(requestId, url, result, stopwatch.ElapsedMilliseconds);
                    return result;
                }
            }
            catch (WebException exception) when (exception.Response is HttpWebResponse errorResponse)
            {
                // 后台返回错误状态时，取其响应内容返回给调用方，调用方按状态码或内容处理
                _lastStatusCode.Value = errorResponse.StatusCode;
                string result;
                try
                {
                    // If the error body cannot be read, an empty string is returned so the status
                    // code is not lost.
                    result = ReadBody(errorResponse);
                }
                catch (Exception)
                {
                    result = string.Empty;
                }
                LogWebError(requestId, url, exception);
                LogResponse(requestId, url, result, stopwatch.ElapsedMilliseconds);
                // This response was not opened in a using block, so it has to be disposed here.
                errorResponse.Dispose();
                return result;
            }
        }

        private static string ReadBody(HttpWebResponse response)
        {
            using (var stream = response.GetResponseStream())
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// GET请求
        /// </summary>
        public static string Get(string url, IDictionary<string, string> queryString = null, IDictionary<string, string> headers = null)
        {
            // Uses default timeouts and sends no body.
            return SendRequest("GET", url, queryString, headers: headers);
        }

        /// <summary>
        /// POST请求
        /// </summary>
        public static string Post(string url, string body, string contentType = null, IDictionary<string, string> headers = null)
        {
            // A null contentType falls back to JSON inside SendRequest.
            return SendRequest("POST", url, body: body, contentType: contentType, headers: headers);
        }

        /// <summary>
        /// 以json格式POST对象
        /// </summary>
        public static string PostJson(string url, object body, IDictionary<string, string> headers = null,
            SecurityProtocolType? securityProtocolType = null, int timeoutSeconds = -1)
        {
            // A single timeout value sets both the connect and the read/write timeout.
            return SendRequest("POST", url, body: JsonConvert.SerializeObject(body), contentType: HttpContentType.Json.GetName(),
                headers: headers, httpTimeout: timeoutSeconds, readWriteTimeout: timeoutSeconds, securityProtocol: securityProtocolType);
        }

        /// <summary>
        /// 以json格式POST参数到支付网关
        /// </summary>
        public static string HttpPostMiveDor(string url, IDictionary<string, string> parameters)
        {
            // The parameters are serialized as a JSON object, and TLS 1.2 is switched on for the
            // process before sending.
            return PostJson(url, parameters, securityProtocolType: SecurityProtocolType.Tls12);
        }

        /// <summary>
        /// 跟随跳转，返回最终地址，失败时返回null
        /// </summary>
        public static string GetRedirectUrl(string url)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                request.AllowAutoRedirect = true;
                request.Timeout = DefaultTimeoutSeconds * 1000;
                if (!ApplicationConfig.Debug.AllowHttpProxy) request.Proxy = null;
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    // ResponseUri is the address reached after all automatic redirects were
                    // followed.
                    return response.ResponseUri?.ToString();
                }
            }
            catch (WebException ex)
            {
                s_logger.Error(ex, "获取跳转地址失败：" + url);
                return null;
            }
        }

        /// <summary>
        /// 下载文件到本地，先写临时文件，完成后替换；图片下载后校验能否读取
        /// </summary>
        public static bool DownloadFile(string remoteUrl, string localPath, bool isImage = false)
        {
            // "logo.png" is first written as "logo.png.tmp", so a failed download leaves any
            // existing file untouched.
            var tempPath = localPath + ".tmp";
            try
            {
                var dir = Path.GetDirectoryName(localPath);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                var request = (HttpWebRequest)WebRequest.Create(remoteUrl);
                request.Timeout = DefaultTimeoutSeconds * 1000;
                request.ReadWriteTimeout = DefaultTimeoutSeconds * 1000;
                if (!ApplicationConfig.Debug.AllowHttpProxy) request.Proxy = null;
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var file = File.Create(tempPath))
                {
                    stream.CopyTo(file);
                }

                if (isImage)
                {
                    // Image.FromFile throws on data it cannot decode, which routes to the catch.
                    // The using releases its lock on the file before the move.
                    using (var image = System.Drawing.Image.FromFile(tempPath))
                    {
                        // 能读取即为有效图片
                    }
                }

                // The existing file is deleted first because the two-argument File.Move throws
                // when the target already exists.
                if (File.Exists(localPath))
                {
                    File.Delete(localPath);
                }
                File.Move(tempPath, localPath);
                return true;
            }
            catch (Exception ex)
            {
                s_logger.Error(ex, $"下载文件{remoteUrl}失败");
                // Any failure removes the temporary file and returns false.
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
                return false;
            }
        }

        /// <summary>
        /// 在后台下载文件
        /// </summary>
        public static Task<bool> DownloadFileAsync(string remoteUrl, string localPath, bool isImage = false)
        {
            // The synchronous download runs on a thread-pool thread and cannot be cancelled.
            return Task.Run(() => DownloadFile(remoteUrl, localPath, isImage));
        }
    }
}
