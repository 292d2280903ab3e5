/*
 * Pulls changed records from a source in batches ordered by modification time and id, and hands
 * each batch to a target. After each successful batch it moves the target's sync point, which is
 * stored through DictionaryService, forward. Sync drives the loop: it reads the saved point, calls
 * GetPendingsOrderByModifyTimeAndIdAsc, passes the batch to SyncToTarget (by default the
 * SyncFunction delegate), then saves the batch's latest modification time. An id cursor and a
 * per-target content hash keep the same records from being fetched forever. Any exception ends the
 * run as a failed ObjectResult instead of propagating.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Policy;
using System.Text;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.Common.Event;
using MiveDor.Cashier.Model.Common.Event.Progressing;
using MiveDor.Cashier.Service.Sys;

namespace MiveDor.Cashier.Service.DataSync.Mechanism
{
    /// <summary>
    /// 可靠数据同步器基类（同步期间具有容错性，发生任何错误仅中断本次同步，不会导致进程崩溃）
    /// </summary>
    public abstract class ReliableDataSyncer<T> : DefaultProgressingEventHandler, IDataSync
        where T :new ()
    {
        /// <summary>
        /// 分批大小
        /// </summary>
        public int BatchSize { get; set; } = 500;

        private readonly DictionaryService _dictionaryService = new DictionaryService();
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// 最大容忍的分批轮次，超出则放弃本次同步（可根据观察情况适当调整该值）
        /// </summary>
        private const int MaxBatchCount = 4096;

        /// <summary>
        /// 每次同步后业务数据最大的修改时间的哈希（同步期间非并行）
        /// </summary>
        private static readonly Dictionary<string, string> _syncContentHashes = new Dictionary<string, string>();

        /// <summary>
        /// A key that was never saved yields Consts.NullDateTime, the same value ResetSyncPoint
        /// writes, so a new target and a reset target start from the same point.
        /// </summary>
        private DateTime GetLastSyncPoint(string target)
        {
            var lastSyncPoint = _dictionaryService.GetConfigValue(target);
            if (lastSyncPoint == null)
            {
                return Consts.NullDateTime;
            }

            return lastSyncPoint.ToDateTime();
        }

        public void SaveSyncPoint(ISyncTarget syncTarget, DateTime syncPoint)
        {
            string lastSyncPoint = syncPoint.ToDateTimeString();
            string target = syncTarget.GetSyncTarget();

            _dictionaryService.SaveConfig(target, lastSyncPoint);

            if (_logger.IsDebugEnabled)
            {
                _logger.Debug("目标[" + target + "]更新了同步点为：" + lastSyncPoint);
            }
        }

        public void ResetSyncPoint(ISyncTarget syncTarget)
        {
            string target = syncTarget.GetSyncTarget();
            SaveSyncPoint(syncTarget, Consts.NullDateTime);
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug("目标[" + target + "]已重置了同步点");
            }
        }

        /// <summary>
        /// Returns the last SyncToTarget result. That is null when there is no SyncFunction and
        /// SyncToTarget is not overridden, or an ObjectResult holding only the error message after
        /// an exception.
        /// </summary>
        public ObjectResult Sync(ISyncTarget syncTarget)
        {
            var invokeResult = new ObjectResult();

            int totalHandledCount = 0;
            try
            {
                Assert.NotNull(syncTarget, "同步目标不能为空");

                //获取上次同步点
                string strDebuggingTarget = "目标[" + syncTarget.GetSyncTarget() + "]";
                string target = syncTarget.GetSyncTarget();

                string logText = strDebuggingTarget + "准备开始同步数据";
                _logger.Info(logText);
                var lastSyncPoint = GetLastSyncPoint(target);
                logText = "已获取到的上次同步点为：" + lastSyncPoint.ToDateTimeString();
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug(logText);
                }
                NotifyState(logText);

                // This id cursor is sent with the sync point and stays 0 unless the previous
                // batch's latest time equalled the point it was queried from.
                long latestPendingReturnedId = 0;
                int batchCount = 0;
                while (batchCount< MaxBatchCount)
                {
                    // 根据上次同步点获取本次同步所需数据
                    List<SyncDataItem<T>> pendings = GetPendingsOrderByModifyTimeAndIdAsc(lastSyncPoint, latestPendingReturnedId);
                    // In rounds 0 and 1 the loop does not stop here, so an empty first or second
                    // batch still reaches SyncToTarget before the check below breaks out.
                    if (pendings.IsNullOrEmpty() && batchCount > 1)//已同步最新数据
                    {
                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug(string.Format("已同步完所有数据，当前同步轮次：{0}",batchCount));
                        }
                        break;
                    }
                    totalHandledCount += pendings.Count;

                    string contentHash = ComputeContentHash(pendings, lastSyncPoint);
                    _logger.Info(string.Format("获取了{0}条待同步记录，内容哈希为：{1}", pendings.Count, contentHash));
                    NotifyState(string.Format("获取了{0}条待同步记录", pendings.Count));

                    // 具体同步逻辑
                    invokeResult = SyncToTarget(syncTarget, pendings);
                    // A null or failed result ends the run before the sync point is saved, so the
                    // same batch is fetched again next time.
                    if (invokeResult?.Success != true)
                    {
                        return invokeResult;
                    }

                    if (pendings.IsNullOrEmpty())
                    {
                        break;
                    }

                    //同步成功后保存同步点
                    DateTime maxPendingModifyTime = pendings.Select(o => o.ModifiedTime).Max();
                    // When the latest time in the batch equals the current point, the point cannot
                    // advance, so the id cursor moves instead. Example: point 10:00:00, a batch
                    // all stamped 10:00:00 with ids up to 8123, so the next query passes 10:00:00
                    // and 8123.
                    if (maxPendingModifyTime == lastSyncPoint)
                    {
                        latestPendingReturnedId = pendings.Max(o => o.Id);
                        _logger.Info("由于连续两次同步点相同，增加查询起始ID以规避可能无限重复查询到相同数据的问题，查询条件为[>起始ID]");
                    }
                    else
                    {
                        latestPendingReturnedId = 0;
                    }

                    //如需同步的最大修改时间与上一次同步处理过的记录的最大修改时间哈希一致
                    //针对可能的修改过了同步点机制导致的同步范围错误（如设置的时间提前了）导致无限重复同步问题进行兜底
                    if(_syncContentHashes.TryGetValue(target,out var lastSyncedContentHash))
                    {
                        if(contentHash== lastSyncedContentHash)
                        {
                            maxPendingModifyTime= maxPendingModifyTime.AddSeconds(1);
                            if (_logger.IsDebugEnabled)
                            {
                                _logger.Debug("由于两次同步获取到的数据完全一致，故将同步时间往后加1秒以避免重复获取这些数据");
                            }
                        }
                    }

                    SaveSyncPoint(syncTarget, maxPendingModifyTime);
                    lastSyncPoint = maxPendingModifyTime;
                    // The hash store is static, so it is shared by all instances with the same T
                    // and outlives a Sync call, which lets a repeat be caught on a later run.
                    _syncContentHashes[target] = contentHash;

                    // A batch shorter than BatchSize is taken as the last one. A full batch loops
                    // again from the new point.
                    if (pendings.Count < BatchSize)
                    {
                        break;
                    }
                    batchCount ++;
                }
                // This is reached only after MaxBatchCount full batches. Each one already saved
                // its point, so the next Sync continues from there.
                if (batchCount >= MaxBatchCount)
                {
                    _logger.Warn(string.Format("触发了兜底机制：由于超出了单次同步最大批数{0}，已提前终止本次同步", MaxBatchCount));
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "同步发生错误");
                this.NotifyFailed("同步发生错误:" + ex.GetFriendlyMessage());
                invokeResult = new ObjectResult();
                invokeResult.ErrorMessage = ex.GetFriendlyMessage();
            }

            return invokeResult;
        }

        /// <summary>
        /// The default returns null when SyncFunction is unset, which Sync treats as a failure.
        /// </summary>
        protected virtual ObjectResult SyncToTarget(ISyncTarget syncTarget, List<SyncDataItem<T>> datas)
        {
            return SyncFunction?.Invoke(syncTarget, datas);
        }

        /// <summary>
        /// The hash input is the formatted sync point followed by each id on its own line in id
        /// order, so the source's order does not change it. An empty batch gets an empty hash
        /// without MD5.
        /// </summary>
        private string ComputeContentHash(List<SyncDataItem<T>> pendings, DateTime syncPoint)
        {
            if (pendings.IsNullOrEmpty())
            {
                return "";
            }

            StringBuilder sb = new StringBuilder(syncPoint.ToDateTimeString());
            pendings.OrderBy(o => o.Id).ToList().ForEach(o => sb.AppendLine(o.Id.ToString()));
            return Md5Util.Md5(sb.ToString(), false);
        }

        /// <summary>
        /// 从数据源获取待处理的数据，要求按修改时间升序排序（requiring ordered by modify time.)
        /// </summary>
        protected abstract List<SyncDataItem<T>> GetPendingsOrderByModifyTimeAndIdAsc(DateTime syncPointIncluded, long startIdExcluded);

        public Func<ISyncTarget, List<SyncDataItem<T>>, ObjectResult> SyncFunction;
    }
}
