using System;

namespace MiveDor.Cashier.Service.DataSync
{
    /// <summary>
    /// 一页下载到的数据，交给<see cref="DownloadDataStorer"/>保存
    /// </summary>
    public class DownloadDataWrapper
    {
        /// <summary>
        /// 数据（List&lt;T&gt;，T为下载的数据类型）
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// 数据名称
        /// </summary>
        public string DataSign { get; set; }

        /// <summary>
        /// 是否后台（静默）下载
        /// </summary>
        public bool IsBackground { get; set; }

        /// <summary>
        /// 本次下载所依据的同步点
        /// </summary>
        public DateTime SyncPoint { get; set; }
    }
}
