using System;

namespace Product.Infrastructure.Attr
{
    /// <summary>
    /// 定义商品下载数据的属性：本地表名与下载文件名
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class DownloadDataMetaAttribute : Attribute
    {
        /// <summary>
        /// 本地表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 下载文件名（见ProductFileName）
        /// </summary>
        public string FileName { get; set; }
    }
}
