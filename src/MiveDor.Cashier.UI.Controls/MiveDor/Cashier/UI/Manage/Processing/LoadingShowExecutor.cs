/*
 * Runs work off the calling thread while a loading window is shown. ExecuteActionAsync wraps its
 * delegates for ExecuteActionResultAsync, which wraps them for ExecuteFuncAsync, where the work
 * actually runs. The timeout, unwrapping of exceptions, closing of the loading window and
 * resetting of _isExecuting all happen in that one place, before the callback is invoked.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Invocation;

namespace MiveDor.Cashier.UI.Manage.Processing
{
    /// <summary>
    /// 在后台线程执行操作，执行期间显示加载中窗口。回调在后台线程执行，更新界面时需切回界面线程
    /// </summary>
    public class LoadingShowExecutor
    {
        /// <summary>
        /// Volatile because it is set on the calling thread, cleared on a worker thread and read
        /// anywhere through IsExecuting.
        /// </summary>
        private volatile bool _isExecuting;

        /// <summary>
        /// 加载中窗口的提示文字，为空时使用窗口默认提示
        /// </summary>
        public string Tip { get; set; } = string.Empty;

        /// <summary>
        /// 是否正在执行
        /// </summary>
        public bool IsExecuting => _isExecuting;

        /// <summary>
        /// 执行操作，成功后调用 completed；失败时记录异常并提示
        /// </summary>
        /// <param name="action">操作</param>
        /// <param name="completed">成功后的回调</param>
        /// <param name="millisecondsTimeout">超时毫秒数，-1 不限时</param>
        public void ExecuteActionAsync(Action action, Action completed = null, int millisecondsTimeout = Timeout.Infinite)
        {
            ExecuteActionResultAsync(action, result =>
            {
                if (result.Success)
                {
                    completed?.Invoke();
                }
                else
                {
                    // On failure, completed is not called; the friendly error message is shown as
                    // a warning toast.
                    Toast.Show(result.ErrorMessage, MessageBoxImage.Warning);
                }
            }, millisecondsTimeout);
        }

        /// <summary>
        /// 执行操作，结束后以执行结果调用 callback
        /// </summary>
        /// <param name="action">操作</param>
        /// <param name="callback">结果回调</param>
        /// <param name="millisecondsTimeout">超时毫秒数，-1 不限时</param>
        public void ExecuteActionResultAsync(Action action, Action<InvokeResult> callback, int millisecondsTimeout = Timeout.Infinite)
        {
            ExecuteFuncAsync(() =>
            {
                // Returning true only adapts the Action to Func<T>; the value is ignored.
                action();
                return true;
            }, result => callback?.Invoke(result), millisecondsTimeout);
        }

        /// <summary>
        /// 执行函数，结束后以执行结果（成功时带返回数据）调用 callback
        /// </summary>
        /// <param name="func">函数</param>
        /// <param name="callback">结果回调</param>
        /// <param name="millisecondsTimeout">超时毫秒数，-1 不限时</param>
        public void ExecuteFuncAsync<T>(Func<T> func, Action<InvokeResult<T>> callback, int millisecondsTimeout = Timeout.Infinite)
        {
            // The flag is set and the loading window shown on the calling thread before the worker
            // starts.
            _isExecuting = true;
            LoadingWindowHelper.ShowLoading(Tip);
            Task.Run(() =>
            {
                InvokeResult<T> result;
                try
                {
                    // The inner task lets Wait put a time bound on func. Example: with a 5000 ms
                    // timeout and a func taking 8 s, the result is "操作超时" after 5 s and the window
                    // closes, but func keeps running and its result is dropped.
                    var task = Task.Run(func);
                    result = task.Wait(millisecondsTimeout)
                        ? InvokeResult<T>.Ok(task.Result)
                        : InvokeResult<T>.Failed("操作超时，请稍后重试");
                }
                catch (Exception ex)
                {
                    // Wait and Result wrap func's exception in an AggregateException; unwrapping
                    // gives the handler and the message the original exception.
                    var exception = ex is AggregateException aggregate && aggregate.InnerException != null ? aggregate.InnerException : ex;
                    ExceptionHandler.Handle(exception, Tip);
                    result = InvokeResult<T>.Failed(ExceptionHandler.GetFriendlyMessage(exception));
                }
                finally
                {
                    // Runs before the callback, so the callback sees the window closed and
                    // IsExecuting false.
                    LoadingWindowHelper.CloseLoading();
                    _isExecuting = false;
                }

                // The callback runs on this worker thread, not the UI thread.
                callback?.Invoke(result);
            });
        }
    }
}
