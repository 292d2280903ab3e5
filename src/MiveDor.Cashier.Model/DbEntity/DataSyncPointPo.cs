/*
 * Records, for each kind of downloaded data, the time and content hash of its last sync, so the
 * next download can tell what has changed.
 */
using System;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 数据同步点（pos_data_sync_point），每种下载数据一行
    /// </summary>
    public class DataSyncPointPo
    {
        public long Id { get; set; }

        //数据Code
        public string DataCode { get; set; }

        //上次同步时间
        public DateTime LastSync { get; set; }

        //上次同步内容的Hash
        public string LastHash { get; set; }

        public DateTime CreateTime { get; set; }

        public DateTime ModifyTime { get; set; }
    }
}
