/*
 * Joins a host and a path with one slash, trimming every slash at the seam: "h//" and "/a" give
 * "h/a". A blank part gives an empty string.
 */
using System;

namespace MiveDor.Cashier.Common.Share
{
    public class UrlCommonHelper
    {  
        /// <summary>
        /// 创建API请求接口地址
        /// </summary>
        public static string CreateUrl(string host, string name)
        {
            if (string.IsNullOrWhiteSpace(host) || string.IsNullOrWhiteSpace(name))
            {
                return string.Empty;
            }
            return host.TrimEnd('/') + '/' + name.TrimStart('/');
        }
    }
}
