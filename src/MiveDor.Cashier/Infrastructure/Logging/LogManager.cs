/*
 * Static logging facade over NLog. WriteLog writes at Info level, and both WriteError overloads,
 * which differ only in argument order, write at Error level with the exception attached. The Limit
 * variants keep per-key counters in a static dictionary and stop writing once a key has logged 20
 * messages of that kind. The counters are never reset, so later messages for that key are dropped
 * until the process restarts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using NLog;

namespace MiveDor.Cashier.Infrastructure.Logging
{
    [Obsolete("后续逐渐弃用")]
    public class LogManager
    {
        /// <summary>
        /// Cap per key, counted separately for info and error; the 21st WriteLogLimit call for a
        /// key finds infologCount at 20 and writes nothing.
        /// </summary>
        private const int maxLogCount = 20;

        private static readonly ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="message">要记录的日志</param>
        public static void WriteLog(string message)
        {
            _logger.Info(message);
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="message">错误日志</param>
        /// <param name="ex">错误异常</param>
        public static void WriteError(Exception ex, string message)
        {
            WriteErr(message, ex);
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="ex">错误异常</param> 
        /// <param name="message">错误日志</param>
        public static void WriteError(string message, Exception ex)
        {
            WriteErr(message, ex);
        }

        private static void WriteErr(string message, Exception ex)
        {
            _logger.Error(ex, message);
        }

        private static Dictionary<string, LogLimit> _dic = new Dictionary<string, LogLimit>();

        public static void WriteLogLimit(string info)
        {
            // Frame 1 is the method that called WriteLogLimit; its declaring type feeds the key.
            MethodBase methodBase = new StackTrace().GetFrame(1).GetMethod();
            string method = MethodBase.GetCurrentMethod().Name;
            string name = methodBase.ReflectedType.Name + "." + methodBase.ReflectedType.Name + "." + method;

            LogLimit val;
            // The first call for a key creates its counters at zero; later calls reuse that entry.
            if (!_dic.ContainsKey(name))
            {
                val = new LogLimit
                      {
                          errorlogCount = 0, infologCount = 0
                      };
                _dic.Add(name, val);
            }
            else
            {
                val = _dic[name];
            }

            if (val.infologCount < maxLogCount)
            {
                WriteLog(info);
                val.infologCount++;
                // The entry is stored back under its key so the next call sees the incremented
                // count.
                _dic[name] = val;
            }
        }

        public static void WriteErrorLimit(string info, Exception ex)
        {
            MethodBase methodBase = new StackTrace().GetFrame(1).GetMethod();
            string method = MethodBase.GetCurrentMethod().Name;
            string name = methodBase.ReflectedType.Name + "." 
                                                        + methodBase.ReflectedType.Name + "." 
                                                        + method;

            LogLimit val;
            if (!_dic.ContainsKey(name))
            {
                val = new LogLimit { errorlogCount = 0, infologCount = 0 };
                _dic.Add(name, val);
            }
            else val = _dic[name];

            // The error count is kept apart from the info count for the same key, so each kind
            // gets its own 20.
            if (val.errorlogCount < maxLogCount)
            {
                WriteError(ex, info);
                val.errorlogCount++;
                _dic[name] = val;
            }
        }
    }
}
