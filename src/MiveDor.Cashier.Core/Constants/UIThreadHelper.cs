using System;
using System.Windows;

namespace MiveDor.Cashier.Core.Constants
{
    /// <summary>
    /// 在UI线程上执行
    /// </summary>
    public static class UIThreadHelper
    {
        /// <summary>
        /// 同步在UI线程上执行，已在UI线程时直接执行
        /// </summary>
        public static void Invoke(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            // Without an Application, for example during shutdown, the action runs on the calling
            // thread.
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }
}
