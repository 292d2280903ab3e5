/*
 * Exposes ExceptionHandler's GetFriendlyMessage and GetRootMessage as extension methods on
 * Exception, passing the exception straight through. All message-building rules live in
 * ExceptionHandler.
 */
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using System;

namespace MiveDor.Cashier.Infrastructure.Extensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// 获取更友好、精简的错误信息（对于我们日常在项目中抛出的异常而言）
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static string GetFriendlyMessage(this Exception ex)
        {
            return ExceptionHandler.GetFriendlyMessage(ex);
        }

        /// <summary>
        /// 获取最里层异常的错误信息
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static string GetRootMessage(this Exception ex)
        {
            return ExceptionHandler.GetRootMessage(ex);
        }
    }
}
