/*
 * Logs every message as a warning. When isAll is true and a WPF application is running, it also
 * shows the message as a warning toast on the UI thread.
 */
using System.Threading.Tasks;
using System.Windows;
using MiveDor.Cashier.Common.Interface;
using MiveDor.Cashier.Common.Toast;

namespace MiveDor.Cashier.Client.Business.Notice
{
    /// <summary>
    /// 全局提示：记入日志，需要时在主窗口上提示收银员
    /// </summary>
    public class WaringNotice : IWaringNotice
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 提示一条消息
        /// </summary>
        /// <param name="msg">提示内容</param>
        /// <param name="isAll">是否提示收银员，为false时只记日志</param>
        public Task NoticeMSgAsync(string msg, bool isAll = true)
        {
            _logger.Warn($"全局提示：{msg}");
            var dispatcher = Application.Current?.Dispatcher;
            if (!isAll || dispatcher == null)
            {
                return Task.CompletedTask;
            }

            // The returned task completes once the toast call has run on the dispatcher thread.
            return dispatcher.InvokeAsync(() => Toast.Show(msg, MessageBoxImage.Warning)).Task;
        }
    }
}
