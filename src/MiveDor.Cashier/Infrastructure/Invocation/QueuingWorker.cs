/*
 * Runs queued actions one at a time, in the order they were added, on a single background thread
 * started by the constructor. Any thread may call QueueWorkItem, and the worker blocks while the
 * queue is empty. An exception from one action goes to ExceptionHandler so the loop moves on to
 * the next item. Because the thread is a background thread it does not keep the process alive, and
 * items still queued at exit are not run.
 */
using NLog;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace MiveDor.Cashier.Infrastructure.Invocation
{
    public class QueuingWorker
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly Thread _worker;
        private readonly BlockingCollection<ActionWorkItem> _queue;
        public QueuingWorker(): this("工作队列执行线程")
        {
        }
        
        public QueuingWorker(string name)
        {
            Name = name;
            _queue = new BlockingCollection<ActionWorkItem>();
            // Started here, so work can be queued as soon as the constructor returns.
            _worker = new Thread(DoWork) { Name = name, IsBackground = true };
            _worker.Start();
        }

        public string Name { get; set; }

        public void QueueWorkItem(Action action)
        {
            // Generated IDs are 32 hex digits without hyphens (Guid format "N").
            QueueWorkItem(Guid.NewGuid().ToString("N"), action);
        }

        public void QueueWorkItem(string itemId, Action action)
        {
            ActionWorkItem item = new ActionWorkItem
            {
                Id = itemId, Action = action
            };
            _queue.Add(item);
            _logger.Info("已向队列添加了一个工作项[" + item.Id + "]");
        }

        public void QueueWorkItemPrefix(string itemIdPrefix, Action action)
        {
            // For example, prefix "print" gives "print:" followed by a 32-digit hex GUID, so log
            // lines can be grouped by prefix.
            string id = $"{itemIdPrefix}:{Guid.NewGuid():N}";
            QueueWorkItem(id, action);
        }

        private void DoWork()
        {
            while (true)
            {
                string id = null;
                try
                {
                    // Blocks until an item arrives; BlockingCollection's default store is a
                    // ConcurrentQueue, which gives first-in, first-out order.
                    ActionWorkItem workItem = _queue.Take();
                    if (workItem == null)
                    {
                        _logger.Warn("取到了空的工作项，不应出现此情况，请检查程序逻辑");
                        continue;
                    }
                    if (_logger.IsDebugEnabled)
                    {
                        id = workItem.Id;
                        _logger.Debug("获取到一个工作项[" + id+ "]，准备执行");
                    }
                    // A null Action is skipped without error.
                    workItem.Action?.Invoke();
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug($"工作项[{id}]已执行，剩余队列大小：{_queue.Count}");
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "工作项["+id+"]执行出错");
                }
            }
        }

    }
}
