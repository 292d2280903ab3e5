using System;
using MiveDor.Cashier.Infrastructure.Attr;
using static MiveDor.Cashier.Common.Enums.AttrEnums;

namespace MiveDor.Cashier.Infrastructure.Http.Request
{
    /// <summary>
    /// 网关请求的基类：接口路径取自子类的RequestName特性
    /// </summary>
    public class RequestBase
    {
        /// <summary>
        /// 商户号
        /// </summary>
        public string merchant_no { get; set; }

        /// <summary>
        /// 终端号
        /// </summary>
        public string terminal_id { get; set; }

        /// <summary>
        /// 服务地址，不参与签名
        /// </summary>
        [RequestCustom(AttrType.NoAdd)]
        public string Url { get; set; }

        /// <summary>
        /// 请求类型，接口路径由其RequestName特性给出，不参与签名
        /// </summary>
        [RequestCustom(AttrType.NoAdd)]
        public Type MethodName => GetType();
    }
}
