/*
 * Reads the DownloadDataMetaAttribute declared on a data type, and throws an ArgumentException
 * when the type has none.
 */
using System;
using MiveDor.Cashier.Infrastructure.Attr;

namespace MiveDor.Cashier.Service.DataSync.Download
{
    public static class DataSyncHelper
    {
        /// <summary>
        /// 获取应用数据类型声明的元数据属性
        /// </summary>
        public static DownloadDataMetaAttribute GetDataMeta(Type type)
        {
            object[] attributes = type.GetCustomAttributes(typeof(DownloadDataMetaAttribute), false);
            if (attributes.Length == 0)
            {
                throw new ArgumentException("下载的数据类型错误，缺少DataDownloadAttribute标识");
            }

            // Inherited attributes are not searched (the false above), and if the type has
            // several, only the first is returned.
            return attributes[0] as DownloadDataMetaAttribute;
        }
    }
}
