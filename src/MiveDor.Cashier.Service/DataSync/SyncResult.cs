using System;
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Attr;

namespace MiveDor.Cashier.Service.DataSync
{
    /// <summary>
    /// 一种数据的下载结果
    /// </summary>
    public class SyncResult
    {
        /// <summary>
        /// 下载的数据类型
        /// </summary>
        public Type DataType { get; set; }

        /// <summary>
        /// 下载数据的元数据
        /// </summary>
        public DownloadDataMetaAttribute DataMeta { get; set; }

        /// <summary>
        /// 下载到的数据id（全部页都下载成功时才有值）
        /// </summary>
        public List<long> Ids { get; set; }
    }
}
