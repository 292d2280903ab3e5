using MiveDor.Cashier.Infrastructure.Http;
using System.Net;

namespace MiveDor.Cashier.Service.Http
{
    /// <summary>
    /// Get请求参数
    /// </summary>
    public class GetRequestParameter
    {
        /// <summary>
        /// Authorization defaults to true for GET, unlike the POST parameter.
        /// </summary>
        public GetRequestParameter()
        {
        }

        public string Url { get; set; } //请求地址
        public string ServiceAddress { get; set; } //请求服务名称
        public string AuthorizationPar { get; set; } //令牌
        public string ParameterValue { get; set; } //参数
        /// <summary>
        /// Not applied by HttpGetRequest, which uses a fixed 15 s.
        /// </summary>
        public int? Timeout { get; set; } //请求超时设置(以毫秒为单位)
        public string UserAgent { get; set; } //获取或设置用于向 Internet 资源的请求进行标识的 User-agent HTTP 标头的值
        public IWebProxy WebProxy { get; set; } //获取或设置请求的代理信息
        public CookieCollection Cookies { get; set; } //Cookie
        /// <summary>
        /// Defaults to true, so GETs send Authorization unless a caller turns it off.
        /// </summary>
        public bool IsAuthorization { get; set; } = true;
    }
}
