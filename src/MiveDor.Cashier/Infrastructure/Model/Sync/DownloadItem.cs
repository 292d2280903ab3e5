using System;

namespace MiveDor.Cashier.Infrastructure.Model.Sync
{
    /// <summary>
    /// Base for synced items; modifyDate supports incremental download.
    /// </summary>
    public class DownloadItem
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime modifyDate { get; set; }
    }
}
