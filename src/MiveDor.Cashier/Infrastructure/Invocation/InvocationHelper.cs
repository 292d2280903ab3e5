/*
 * Runs actions on the WPF dispatcher thread, logs and swallows exceptions, and skips a list query
 * when its input is empty.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Infrastructure.Invocation
{
    /// <summary>
    /// 调用辅助：在UI线程执行、吞掉并记录异常、空输入时的默认值
    /// </summary>
    public static class InvocationHelper
    {
        /// <summary>
        /// 在WPF主线程中同步执行，已在主线程时直接执行
        /// </summary>
        public static void DispatchInUiThread(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            var dispatcher = Application.Current?.Dispatcher;
            // With no running Application, or when already on the dispatcher thread, the action
            // runs inline on the caller.
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
                return;
            }
            dispatcher.Invoke(action);
        }

        /// <summary>
        /// 在WPF主线程中异步执行，不等待执行完成即返回；返回的任务在执行完成时结束
        /// </summary>
        public static Task DispatchInUiThreadAsync(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            var dispatcher = Application.Current?.Dispatcher;
            // Without a dispatcher the action runs synchronously, so its exception is thrown here
            // rather than stored in the task.
            if (dispatcher == null)
            {
                action();
                return Task.CompletedTask;
            }
            // Unlike DispatchInUiThread there is no CheckAccess test, so a call from the UI thread
            // is also queued and runs later.
            return dispatcher.InvokeAsync(action).Task;
        }

        /// <summary>
        /// 执行动作，出现的异常交给ExceptionHandler记录而不抛出
        /// </summary>
        public static void ExecuteSuppressing(Action action, string errorMessage = null)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, errorMessage ?? "执行出错");
            }
        }

        /// <summary>
        /// 输入为null或空时不调用getter，返回空列表
        /// </summary>
        public static List<T> GetListWithEmptyDefault<T, P>(this IEnumerable<P> inputParams, Func<IEnumerable<P>, List<T>> getter)
        {
            // getter is called only when IsNotNullAndEmpty holds for the input; otherwise a new
            // empty list is returned.
            return inputParams.IsNotNullAndEmpty() ? getter(inputParams) : new List<T>();
        }
    }
}
