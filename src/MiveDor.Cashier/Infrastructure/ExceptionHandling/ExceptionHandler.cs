/*
 * Central exception reporting. Exceptions are unwrapped to a root cause and logged through NLog.
 * Unless they are recognized as routine, they are also passed to OnUnknownError subscribers on a
 * thread-pool task. A ServiceException is treated as an expected business error and is only logged
 * as a warning. GetRootMessage and GetFriendlyMessage build display text using the same
 * unwrapping.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using NLog;
using MiveDor.Cashier.Infrastructure.Extensions;
using uPLibrary.Networking.M2Mqtt.Exceptions;

namespace MiveDor.Cashier.Infrastructure.ExceptionHandling
{
    public static class ExceptionHandler
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Raised on a thread-pool thread (Task.Run), so handlers must marshal to the
        /// UI themselves.
        /// </summary>
        public static event Action<Exception> OnUnknownError;

        /// 获取异常的根消息
        public static string GetRootMessage(Exception ex)
        {
            // Follows InnerException down to the deepest exception and returns its message; a null
            // exception gives an empty string.
            if (ex == null)
                return "";
            var ret = ex;
            while (ret.InnerException != null)
                ret = ret.InnerException;
            return ret.Message;
        }

        /// 获取异常的用户消息
        public static string GetFriendlyMessage(Exception ex) {
            var rootException = GetRootCauseException(ex);
            if (rootException is NullReferenceException)
            {
                return "访问的对象为空";
            }

            if (rootException is WebException)
            {
                // For network errors, the NetworkError description is joined to the web
                // exception's own message.
                return ErrorCode.NetworkError.GetDescription()+"："+ rootException.Message;
            }

            return GetRootMessage(ex);
        }

        /// <summary>
        /// 异常处理
        /// </summary>
        /// <param name="rawException">原始异常</param>
        /// <param name="messag">附加消息</param>
        public static void Handle(this Exception rawException, string messag = "")
        {
            if (rawException == null)
                return;

            var msg = messag;
            //解出最后抛出的异常
            var rootException = GetRootCauseException(rawException);

            //是否有服务异常
            var serviceException = TryGetException<ServiceException>(rootException);
            // A ServiceException found as the root, or as the root's direct inner exception, is
            // logged as a warning with its message appended, and subscribers are not notified.
            if (serviceException != null)
            {
                msg += "--" + serviceException.Message;
                _logger.Warn(msg);
                return;
            }

            //是否有网络异常
            if (rootException is WebException webEx)
            {
                // Web errors get an extra log line with their status before the general error
                // entry.
                _logger.Error($"发生了网络错误，错误状态为：{webEx.Status}");
            }

            //记录在日志文件
            _logger.Error(rootException, messag);
            try
            {
                // Routine errors are only logged; other errors are raised on a separate task, and
                // the catch keeps a failure in starting that task from escaping Handle.
                if (!IsWellknownError(rootException))
                    System.Threading.Tasks.Task.Run(() => OnUnknownError?.Invoke(rootException));
            }
            catch { }
        }

        //记录异常并通知用户
        public static void ErrorAndNotify(string errorMessage)
        {
            if (errorMessage.IsNullOrEmpty())
                return;
            _logger.Error(errorMessage);
            // Unlike Handle, this notifies subscribers without a routine-error check, wrapping the
            // text in a ServiceException.
            System.Threading.Tasks.Task.Run(() => OnUnknownError?.Invoke(new ServiceException(errorMessage)));
        }

        private static bool IsWellknownError(Exception ex)
        {
            if (ex is MqttConnectionException)
                return true;
            if (ex is MqttCommunicationException)
                return true;
            if (ex is WebException)
                return true;
            if (ex is ServiceException)
                return true;
            if (ex is PingException)
                return true;
            if (ex is SocketException)
                return true;
            if ((ex is UnauthorizedAccessException || ex is System.IO.IOException)) {
                // IO and access errors count as routine only when their stack trace passes through
                // System.IO.Ports.SerialPort.
                if (ex.StackTrace?.Contains("System.IO.Ports.SerialPort") ?? false ) {
                    return true;
                }
            }
            return false;
        }

        private static T TryGetException<T>(Exception ex) where T : Exception
        {
            var type = typeof (T);
            // Only the exception itself and its immediate inner exception are checked, not deeper
            // levels.
            if (type.IsAssignableFrom(ex.GetType()))
            {
                return (T) ex;
            }
            if (ex.InnerException != null && type.IsAssignableFrom(ex.InnerException.GetType()))
            {
                return (T) ex.InnerException;
            }
            return null;
        }

        /// <summary>
        /// 查找原始异常，框架包装的异常往往会吞噬原始异常
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private static Exception GetRootCauseException(Exception ex)
        {
            // For these wrappers only the first inner exception is returned, with no further
            // descent.
            if (ex is AggregateException || ex is TargetInvocationException)//这类异常会吞噬原始异常
            {
                if (ex.InnerException != null)
                    return ex.InnerException;
            }

            //有服务异常，直接返回
            var serviceException = TryGetException<ServiceException>(ex);
            if (serviceException != null)
            {
                // Example: an Exception that wraps a ServiceException, which in turn wraps an
                // IOException, yields the ServiceException rather than the IOException.
                return serviceException;
            }

            var rootException = ex;

            while (rootException.InnerException != null)
                rootException = rootException.InnerException;

            return rootException;
        }
    }
}
