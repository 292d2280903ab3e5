using System;
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Infrastructure.Attr
{
    /// <summary>
    /// 定义下载数据的属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class DownloadDataMetaAttribute : Attribute
    {
        public DownloadDataMetaAttribute() {
            // Data scope defaults to merchant level when not set.
            DataScope = EnumDataScope.MerchantLevel;//默认商户级
        }

        /// <summary>
        /// 数据Code
        /// </summary>
        public string DataCode { get; set; }

        /// <summary>
        /// 显示名称
        /// </summary>
        /// <value>
        /// The name of the data.
        /// </value>
        public string DataName { get; set; }

        /// <summary>
        /// 原始API的路径，服务端同下载数据的类名
        /// </summary>
        /// <value>
        /// The API path.
        /// </value>
        public string ApiPath { get; set; }
        
        /// <summary>
        /// Level at which this data is scoped.
        /// </summary>
        public EnumDataScope DataScope { get; set; }
    }
}
