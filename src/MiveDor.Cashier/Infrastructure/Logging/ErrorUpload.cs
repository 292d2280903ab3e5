using System;

namespace MiveDor.Cashier.Infrastructure.Logging
{

    /// <summary>
    /// 错误信息收集
    /// </summary>
    public class ErrorUpload
    {
        /// <summary>
        /// 错误信息
        /// </summary>
        public static void Upload(string message)
        {
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        public static void Upload(Exception ex, string message)
        {
            //记录日志
            LogManager.WriteError(ex, message);
            // Upload(string) has an empty body, so only the log write has an effect.
            Upload(message);
        }
    }
}
