/*
 * Runs an IDataSync for a target whenever TriggerSync is called, and again on a per-target timer
 * every StandbyIntervalMinutes as a fallback. Triggered and timed syncs both go through one
 * QueuingWorker and do not run on the caller or timer thread. Each trigger replaces the target's
 * timer, so the fallback fires only after a full interval with no trigger. The first trigger for a
 * target may also reset its sync point and start the timer at once, which makes that run a full
 * sync.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NLog;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.Common.Event;
using MiveDor.Cashier.Model.Common.Event.Progressing;

namespace MiveDor.Cashier.Service.DataSync.Mechanism
{
    /// <summary>
    /// 具有后备执行机制的数据同步器
    /// </summary>
    public class StandbySyncer:DefaultProgressingEventHandler
    {
        /// <summary>
        /// 后备同步时间间隔（分钟单位）
        /// </summary>
        public int StandbyIntervalMinutes { get; set; } = 30;

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 队列工作者（调用是串行的）
        /// </summary>
        private readonly QueuingWorker _syncQueuingWorker = new QueuingWorker();

        /// <summary>
        /// 后备执行定时器
        /// </summary>
        private Timer _standbySyncTimer;

        /// <summary>
        /// 各同步目标的后备执行定时器
        /// </summary>
        private readonly Dictionary<string, Timer> _standbySyncTimers = new Dictionary<string, Timer>();

        /// <summary>
        /// Holds the target names whose startup check has already run.
        /// </summary>
        private HashSet<string> _firstRanLog = new HashSet<string>();
        private readonly IDataSync _syncer;

        public StandbySyncer(IDataSync dataSyncer)
        {
            this._syncer = dataSyncer;
        }

        /// <summary>
        /// This is read only on the first trigger of each target, and a null delegate counts as
        /// false.
        /// </summary>
        public Func<bool> TriggerFullSyncAtStartupCondition { get; set; }

        /// <summary>
        /// 业务代码，参于拼接队列排队key时防止不同业务冲突
        /// </summary>
        public string BusinessCode { get; set; }

        /// <summary>
        /// 触发同步
        /// </summary>
        public void TriggerSync(ISyncTarget syncTarget)
        {
            _logger.Info(GetLogTag(syncTarget) + "准备触发同步");
            CreateNewStandbyTimer(syncTarget); //创建一个新的后备执行定时器，防止主同步执行时间过长导致频繁后备执行
            AddSyncWorkItem(syncTarget);
        }

        /// <summary>
        /// _standbySyncTimer is a scratch slot here: each stored timer is loaded into it and
        /// disposed, and the final call clears whatever is left in the slot.
        /// </summary>
        public void Stop()
        {
            foreach (var timer in _standbySyncTimers.Values)
            {
                _standbySyncTimer = timer;
                StopAndDisposeStandbyTimer();
            }
            _standbySyncTimers.Clear();
            StopAndDisposeStandbyTimer();
        }

        /// <summary>
        /// 保存同步点
        /// </summary>
        public void SaveSyncPoint(ISyncTarget syncTarget, DateTime syncPoint)
        {
            _syncer.SaveSyncPoint(syncTarget, syncPoint);
        }

        /// <summary>
        /// 添加一个同步工作项（要求串行化）
        /// </summary>
        private void AddSyncWorkItem(ISyncTarget syncTarget)
        {
            // The queue key joins BusinessCode with the syncer's runtime type name, so every
            // target of one syncer uses the same key.
            _syncQueuingWorker.QueueWorkItemPrefix($"{BusinessCode}:{_syncer.GetType().Name}", () => _syncer.Sync(syncTarget));
        }



        /// <summary>
        /// 后备间隔定时器同步方法
        /// </summary>
        private void CreateNewStandbyTimer(ISyncTarget syncTarget)
        {
            // The default 30 minutes gives 1,800,000 ms, used both as the first delay and as the
            // period.
            int dueTime = TimeSpan.FromMinutes(StandbyIntervalMinutes).TotalMilliseconds.ToInt();
            int period = dueTime;

            var strSyncTarget = syncTarget.GetSyncTarget();
            // Puts this target's existing timer, or null, into the shared slot so that
            // StopAndDisposeStandbyTimer below acts on it.
            _standbySyncTimers.TryGetValue(strSyncTarget, out _standbySyncTimer);

            //停止并释放定时器
            if (_standbySyncTimer != null) //已执行过定时器
            {
                StopAndDisposeStandbyTimer();
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug(GetLogTag(syncTarget) + "由于刚触发了一次同步，重新延后后备定时器执行");
                }
            }

            //是否在应用启动后立即全量同步一次
            // The startup check runs once per target name for the life of this instance; later
            // triggers never reset the checkpoint.
            if (!_firstRanLog.Contains(strSyncTarget))
            {
                _firstRanLog.Add(strSyncTarget);
                
                bool triggerFullSyncAtStartup = TriggerFullSyncAtStartupCondition?.Invoke() ?? false;

                if (triggerFullSyncAtStartup)
                {
                    //先重置同步点
                    _syncer.ResetSyncPoint(syncTarget);

                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug(GetLogTag(syncTarget) + "由于指定了应用启动后立即全量同步一次，已将同步点重置以重新同步数据");
                    }

                    //立即执行
                    dueTime = 0;
                }
            }

            //新建定时器，从第一次SyncIntervalMinutes时执行
            _standbySyncTimer = new Timer(state => ExecuteSyncStandby(syncTarget,state),
                null, dueTime, period);
            // The new timer replaces the stored entry, whose old timer was disposed above.
            _standbySyncTimers[strSyncTarget] = _standbySyncTimer;
        }

        private void StopAndDisposeStandbyTimer()
        {
            if (_standbySyncTimer != null)
            {
                // Disabling the timer before Dispose stops further callbacks from being scheduled,
                // and nulling the slot makes a repeat call do nothing.
                _standbySyncTimer.Change(-1, -1);
                _standbySyncTimer.Dispose();
                _standbySyncTimer = null;
            }
        }

        /// <summary>
        /// The timer callback only queues work, so timed syncs share the queue with triggered ones.
        /// </summary>
        private void ExecuteSyncStandby(ISyncTarget syncTarget, object state)
        {
            AddSyncWorkItem(syncTarget);
        }

        private string GetLogTag(ISyncTarget syncTarget)
        {
            // A null target throws here, and TriggerSync reaches this check before it touches any
            // timer.
            Assert.NotNull(syncTarget, "同步目标不能为空");

            return "目标[" + syncTarget.GetSyncTarget() + "]";
        }
    }
}
