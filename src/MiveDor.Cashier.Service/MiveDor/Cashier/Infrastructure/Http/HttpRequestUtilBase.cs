using System;
using System.IO;
using System.Net;
using System.Threading;
using MiveDor.Cashier.Common.Config;

namespace MiveDor.Cashier.Infrastructure.Http
{
    /// <summary>
    /// HTTP请求工具基类：请求前回调、请求标识、请求日志、应用信息请求头、地址拼接、登录失效回调
    /// </summary>
    public class HttpRequestUtilBase
    {
        private static readonly NLog.Logger s_httpLogger = NLog.LogManager.GetLogger("Http");

        /// <summary>
        /// This counter is shared by every request in the process. It changes only through
        /// Interlocked.Increment, so concurrent senders always get distinct numbers.
        /// </summary>
        private static long s_requestSequence;

        /// <summary>
        /// 每次发送请求前回调，参数为请求方法与地址
        /// </summary>
        public static Action<string, string> BeforeSend;

        /// <summary>
        /// 服务端返回未授权（登录失效）时回调，参数为提示信息
        /// </summary>
        public static Action<string> UnauthorizedCallback;

        /// <summary>
        /// 拼接服务地址与接口路径
        /// </summary>
        public static string BuildUrl(string serviceAddress, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return serviceAddress;
            }
            if (string.IsNullOrEmpty(serviceAddress))
            {
                return path;
            }
            // Trimming both sides leaves exactly one slash at the join, e.g. "api/" and "/login"
            // give "api/login".
            return serviceAddress.TrimEnd('/') + "/" + path.TrimStart('/');
        }

        /// <summary>
        /// 生成本进程内唯一的请求标识，用于关联请求与响应日志
        /// </summary>
        protected static string GenerateRequestId()
        {
            // The time part repeats every day and the counter restarts with the process, so ids
            // are unique only within one run, e.g. "093015-42".
            return DateTime.Now.ToString("HHmmss") + "-" + Interlocked.Increment(ref s_requestSequence);
        }

        /// <summary>
        /// 添加应用信息请求头（版本、设备类型、收银机号）
        /// </summary>
        protected static void AddAppInfoToHeader(HttpWebRequest request)
        {
            if (!string.IsNullOrEmpty(PosInfo.AppVersion))
            {
                request.Headers["appVersion"] = PosInfo.AppVersion;
            }
            // DeviceType is always sent, while the version and POS number headers are added only
            // when they have a value.
            request.Headers["deviceType"] = PosInfo.DeviceType.ToString();
            if (!string.IsNullOrEmpty(PosInfo.PosNo))
            {
                request.Headers["posNo"] = PosInfo.PosNo;
            }
        }

        /// <summary>
        /// 记录发送的请求
        /// </summary>
        protected static void LogSend(string requestId, string method, string address, string requestBody = null)
        {
            // Checking the level first avoids building the message, which may include a whole
            // request body, when debug logging is off.
            if (s_httpLogger.IsDebugEnabled)
            {
                s_httpLogger.Debug($"[{requestId}] {method} {address}{(requestBody == null ? "" : Environment.NewLine + requestBody)}");
            }
        }

        /// <summary>
        /// 记录收到的响应
        /// </summary>
        protected static void LogResponse(string requestId, string urlPath, string responseBody, long elapsedMilliseconds)
        {
            if (s_httpLogger.IsDebugEnabled)
            {
                s_httpLogger.Debug($"[{requestId}] {urlPath} 耗时{elapsedMilliseconds}ms{Environment.NewLine}{responseBody}");
            }
        }

        /// <summary>
        /// 记录请求错误；服务端返回未授权时触发<see cref="UnauthorizedCallback"/>
        /// </summary>
        protected static void LogWebError(string requestId, string address, WebException exception)
        {
            var response = exception.Response as HttpWebResponse;
            string responseBody = null;
            if (response != null)
            {
                try
                {
                    // A failure while reading the error body is swallowed, so the original
                    // exception is still logged with its status.
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        responseBody = reader.ReadToEnd();
                    }
                }
                catch (Exception)
                {
                    // 读取错误响应失败时只记录状态
                }
            }

            s_httpLogger.Error(exception, $"[{requestId}] 请求{address}出错：{exception.Status} {(int?)response?.StatusCode} {responseBody}");

            // The error is logged before the callback runs, so it is recorded even if the callback
            // throws.
            if (response?.StatusCode == HttpStatusCode.Unauthorized)
            {
                UnauthorizedCallback?.Invoke("登录超时");
            }
        }
    }
}
