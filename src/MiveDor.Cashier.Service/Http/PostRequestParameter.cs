using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Http;

namespace MiveDor.Cashier.Service.Http
{
    /// <summary>
    /// Post请求参数
    /// </summary>
    public class PostRequestParameter
    {
        //服务地址
        public string ServiceAddress { get; set; }
        /// <summary>
        /// 请求内容
        /// </summary>
        public string ReqEntity { get; set; }
        /// <summary>
        /// 请求类型
        /// </summary>
        public string ReqContentType { get; set; } = "application/json";
        /// <summary>
        /// 请求方式
        /// </summary>
        public string ReqMode { get; set; } = "POST";
        /// <summary>
        /// 是否配置授权口令
        /// </summary>
        public bool IsAuthorization { get; set; } = false;
        /// <summary>
        /// 授权口令的关键字。默认是Authorization
        /// </summary>
        public string Header { get; set; } = "Authorization";
        /// <summary>
        /// 授权口令的字符串
        /// </summary>
        public string AuthorizationPar { get; set; }
        /// <summary>
        /// 请求地址
        /// </summary>
        public string ReqAddress { get; set; }

        /// <summary>
        /// 返回
        /// </summary>
        public string GetUrl => HttpRequestUtilBase.BuildUrl(ServiceAddress, ReqAddress);

        /// <summary>
        /// Not read by any of the HTTP helpers shown.
        /// </summary>
        public Dictionary<string, object> DicEntity { get; set; }
    }
}
