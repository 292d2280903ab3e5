/*
 * Runs one operation at a time on the thread pool and drops, rather than queues, any start request
 * made while one is running. The lock makes the IsExecuting test-and-set atomic, and a
 * continuation clears the flag once the work and its callback finish, whether they succeeded or
 * threw. The callback receives the result on the worker thread, or for StartDispatcher is posted
 * to the WPF application dispatcher. In that case the flag may already be cleared before the
 * callback runs.
 */
using NLog;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace MiveDor.Cashier.Infrastructure.Invocation
{
    public class SerialAsyncTask<R>
    {
        private static readonly ILogger s_logger = LogManager.GetCurrentClassLogger();

        private readonly object _lock = new object();

        public SerialAsyncTask()
        {
            
        }
        
        /// <summary>
        /// True from a successful start until the continuation runs; while true, every start
        /// request is rejected.
        /// </summary>
        public bool IsExecuting
        {
            get;
            private set;
        }

        /// <summary>
        /// Wraps the Action as a function returning default(R), so onCompleted always receives
        /// default(R); unlike the other starts it does not tell the caller whether the request was
        /// rejected.
        /// </summary>
        public void StartAction(Action action, Action<R> onCompleted = null, string taskName = "")
        {
            StartInternal(() =>
                          {
                              action?.Invoke();
                              return default(R);
                          }, onCompleted, taskName, false);
        }
        
        public bool StartFunc(Func<R> func, Action<R> onCompleted, string taskName)
        {
            return StartInternal(func, onCompleted, taskName, false);
        }

        /// <summary>
        /// Same as StartFunc except that onCompleted is posted to Application.Current.Dispatcher,
        /// so it may touch UI objects; this needs a running WPF Application.
        /// </summary>
        public bool StartDispatcher(Func<R> func, Action<R> onCompleted, string taskName)
        {
            return StartInternal(func, onCompleted, taskName, true);
        }
         
        /// <summary>
        /// Returns true when the run was scheduled and false when another run is in progress; a
        /// null func throws ArgumentNullException before the flag is touched.
        /// </summary>
        private bool StartInternal(Func<R> func, Action<R> onCompleted, string taskName, bool dispatcherInvoke)
        {
            if (func == null)
            {
                throw new ArgumentNullException(nameof(func));
            }
            
            lock (_lock)
            {
                if (IsExecuting)
                {
                    if (s_logger.IsDebugEnabled)
                    {
                        s_logger.Debug("任务["+taskName+"]正在处理中,忽略本次请求。");   
                    }
                    return false;
                }

                IsExecuting = true;

                try
                {
                    Task.Run(async () =>
                             {
                                 R result = default(R);
                                 try
                                 {
                                     // The function runs on its own pool task; an exception is
                                     // logged and rethrown, which skips onCompleted and faults the
                                     // outer task.
                                     result = await Task.Run(func).ConfigureAwait(false);
                                 }
                                 catch (Exception ex)
                                 {
                                     s_logger.Error(ex, $"任务[{taskName}]执行过程中发生异常");
                                     throw;
                                 }

                                 if (s_logger.IsDebugEnabled)
                                 {
                                     s_logger.Debug($"任务[{taskName}]主功能完成，执行结果：{result != null}");   
                                 }

                                 if (onCompleted != null)
                                 {
                                     if (s_logger.IsDebugEnabled)
                                     {
                                         s_logger.Debug("任务[" + taskName + "]开始执行回调");   
                                     }

                                     if (dispatcherInvoke)
                                     {
                                         // BeginInvoke returns at once, so exceptions from the
                                         // callback surface on the dispatcher, not in this task.
                                         Application.Current.Dispatcher.BeginInvoke(new Action(() => { onCompleted.Invoke(result); }));
                                     }
                                     else
                                     {
                                         onCompleted.Invoke(result);
                                     }
                                    
                                     if (s_logger.IsDebugEnabled)
                                     {
                                         s_logger.Debug($"任务[{taskName}]已调用了回调");   
                                     }
                                 }
                             })
                        .ContinueWith((t) =>
                                      {
                                          // Runs on success and failure alike, so a throwing func
                                          // or callback still frees the task for the next start; a
                                          // func failure is logged once above and again here.
                                          IsExecuting = false;
                                          if (t.IsFaulted)
                                          {
                                              s_logger.Error(t.Exception, $"任务[{taskName}]执行过程中发生异常");
                                          }
                                      });
                    return true;

                }
                catch (TaskCanceledException)
                {
                    IsExecuting = false;
                    s_logger.Info($"任务[{taskName}]被取消");
                    return false;
                }
                catch
                {
                    IsExecuting = false;
                    throw;
                }
            }
        }
    }
}
