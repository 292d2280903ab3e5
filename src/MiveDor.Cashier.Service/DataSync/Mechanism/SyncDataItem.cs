using System;

namespace MiveDor.Cashier.Service.DataSync.Mechanism
{
    /// <summary>
    /// 同步数据项（需包含该实体的主键ID和该实体的修改时间）
    /// </summary>
    public class SyncDataItem<T>
    {
        /// <summary>
        /// 数据主键ID
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 数据的最近修改时间，如不支持可返回分批起始时间，如果长时间未修改可返回创建时间
        /// </summary>
        public DateTime ModifiedTime { get; set; }

        /// <summary>
        /// 数据（如不需要对源/目标分别定制数据，可以只返回主键ID和最近修改时间，否则，该属性为必填项）
        /// </summary>
        public T Data { get; set; }
    }
}
