using System;
using MiveDor.Cashier.Infrastructure.Invocation;

namespace MiveDor.Cashier.Service.DataSync.Mechanism
{
    /// <summary>
    /// 数据同步机制
    /// </summary>
    public interface IDataSync
    {
        /// <summary>
        /// 同步
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        ObjectResult  Sync(ISyncTarget target);

        /// <summary>
        /// 保存同步点
        /// </summary>
        /// <param name="target"></param>
        /// <param name="syncPoint"></param>
        void SaveSyncPoint(ISyncTarget target,DateTime syncPoint);

        /// <summary>
        /// 重置同步点
        /// </summary>
        /// <param name="target"></param>
        void ResetSyncPoint(ISyncTarget target);
    }
}
