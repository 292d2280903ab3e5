/*
 * Shows a modal progress window and runs the work on a worker thread. The work receives a report
 * delegate that posts each progress update to the window's Dispatcher. An exception becomes a
 * final 100% report that carries the friendly error message.
 */
using System;
using System.Threading.Tasks;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model.Common.Event;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.UI.View.Extensions;

namespace MiveDor.Cashier.UI.Manage.Processing
{
    /// <summary>
    /// 在后台线程执行带进度的操作，执行期间以模态窗口（ProgressingMessenger）显示进度
    /// </summary>
    public class ProgressingShowExecutor
    {
        private volatile bool _isExecuting;

        /// <summary>
        /// 进度窗口标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 是否正在执行
        /// </summary>
        public bool IsExecuting => _isExecuting;

        /// <summary>
        /// 执行操作：操作通过传入的进度回调报告进度，进度 100 为完成；出现异常时在窗口中显示异常并结束
        /// </summary>
        public void ExecuteAsync(Action<ProgressingEventHandler> action)
        {
            _isExecuting = true;
            var messenger = new ProgressingMessenger { Title = Title };
            // BeginInvoke queues the update without blocking the worker on the UI thread.
            ProgressingEventHandler report = args => messenger.Dispatcher.BeginInvoke(new Action(() => messenger.OnProgressing(args)));
            Task.Run(() =>
            {
                try
                {
                    action(report);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, Title);
                    // A failure is reported as progress 100, which signals completion, with the
                    // message in State so the window shows it.
                    var failed = ProgressingEventArgs.FromProgress(100);
                    failed.State = ExceptionHandler.GetFriendlyMessage(ex);
                    report(failed);
                }
                finally
                {
                    _isExecuting = false;
                }
            });
            // The worker has already started. ShowDialog blocks the caller until the window
            // closes, and its message loop processes the queued progress updates.
            messenger.ShowDialogTopmostMask();
        }
    }
}
