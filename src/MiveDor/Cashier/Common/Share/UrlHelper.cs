/*
 * Builds request URLs and rewrites them for HttpDNS. The host name is resolved through
 * HttpDnsService, one returned IP picked at random replaces the host in the URL, and the original
 * name goes into the Host header so the server still sees it. Hosts that are already IPv4-shaped,
 * unparsable URLs and empty resolutions leave the URL unchanged, or make HttpDnsUrl return null.
 * The joining and file-name helpers work on plain strings without parsing.
 */
using MiveDor.Cashier.Common.Http;
using System;
using System.Net.Http;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Common.Share
{
    public static class UrlHelper
    {
        // 这是URL的分隔符，被定义为常量。
        const char Slash = '/';

        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// 创建API请求接口地址
        /// </summary>
        public static string CreateUrl(string host, string name)
        {
            if (string.IsNullOrWhiteSpace(host) || string.IsNullOrWhiteSpace(name))
            {
                return string.Empty;
            }
            // All trailing slashes of host and leading slashes of name are dropped before one
            // slash is inserted: "base/" with "/api" gives "base/api".
            return host.TrimEnd(Slash) + '/' + name.TrimStart(Slash);
        }
        /// <summary>
        /// 合并URL，从第二个segments参数中，去掉/，确保从第一个参数的末尾去掉/
        /// </summary> 
        public static string Compose(string baseUrl, params string[] segments)
        {
            // Each segment is appended in order; with no segments the base URL is returned.
            var url = baseUrl;
            // A blank segment makes CreateUrl return an empty string, and every later step then
            // returns empty too; with no segments baseUrl comes back as given.
            foreach (var segment in segments)
            {
                url = CreateUrl(url, segment);
            }

            return url;
        }

        /// <summary>
        /// 获取URL中的文件名（去掉查询参数）
        /// </summary>
        public static string GetFileName(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new ArgumentNullException("url");
            }
            // The query is cut first, so a slash inside it is ignored: "a/b/c.png?x=1/2" gives
            // "c.png". A URL ending in a slash, or with no slash, gives an empty string.
            int queryIndex = url.IndexOf("?");
            if (queryIndex != -1)
            {
                url = url.Substring(0, queryIndex);
            }
            int slashIndex = url.LastIndexOf(Slash);
            if (slashIndex > -1)
            {
                return url.Substring(slashIndex + 1);
            }
            return "";
        }

        /// <summary>
        ///  为request.Host赋值
        /// </summary>
        /// <param name="request"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string SetRequestUrl(ref HttpWebRequest request, string url)
        {
            // 获取原始域名  
            string originalHost = GetDomainFromUrlHost(url);
            string httpDnsUrl = string.Empty;
            // A URL whose host is an IP, or that cannot be parsed, skips the lookup; otherwise the
            // lookup runs on a pool thread and Result blocks until it finishes.
            if (!string.IsNullOrEmpty(originalHost))
            {
                // 使用 Task.Run 避免死锁  
                httpDnsUrl = Task.Run(async () =>
                {
                    return await GetHttpDnsUrl(url, originalHost);
                }).Result;

                if (!string.IsNullOrEmpty(httpDnsUrl))
                {
                    url = httpDnsUrl;
                    // The caller's request is replaced by a new one for the IP address, so other
                    // request settings must be applied after this call; Host keeps the original
                    // name.
                    request = (HttpWebRequest)WebRequest.Create(url);
                    // 设置原始域名作为 Host  
                    request.Host = originalHost;
                    return httpDnsUrl;
                }
            }
            // Without a resolved address, the original URL is returned and request is left as it
            // was.
            return url;
        }

        /// <summary>
        ///  为request.Host赋值
        /// </summary>
        /// <param name="client"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static async Task<string> SetRequestUrl(HttpClient client, string url)
        {
            // 获取原始域名  
            string originalHost = GetDomainFromUrlHost(url);
            if (!string.IsNullOrEmpty(originalHost))
            {
                // 通过HttpDns解析域名  
                string[] ipAddresses = await HttpDnsService.ResolveAsync(originalHost, true);
                if (ipAddresses != null && ipAddresses.Length > 0)
                {
                    // 随机选择一个IP地址  
                    string ip = SelectOptimalIp(ipAddresses);
                    // The Host header is set on DefaultRequestHeaders, so it applies to every
                    // later request sent through this client.
                    if (!string.IsNullOrEmpty(ip))
                    {
                        // 构建包含IP地址的Url  
                        url = ReplaceDomainWithIp(url, ip);
                        // 设置原始域名作为Host  
                        client.DefaultRequestHeaders.Host = originalHost;
                        return url;
                    }
                }
            }
            return url;
        }

        public static async Task<string> GetHttpDnsUrl(string url, string originalHost = null)
        {
            return await HttpDnsUrl(url, originalHost);
        }
        public static async Task<string> HttpDnsUrl(string url, string originalHost)
        {
            // Without a given host, the name is read from the URL. An IP host or an unparsable URL
            // yields null, and so does a lookup that returns no addresses.
            if (string.IsNullOrEmpty(originalHost))
            {
                // 获取原始域名  
                originalHost = GetDomainFromUrlHost(url);
            }

            if (!string.IsNullOrEmpty(originalHost))
            {
                // 通过HttpDns解析域名  
                string[] ipAddresses = await HttpDnsService.ResolveAsync(originalHost, true);
                if (ipAddresses != null && ipAddresses.Length > 0)
                {
                    // 随机选择一个IP地址  
                    string ip = SelectOptimalIp(ipAddresses);
                    if (!string.IsNullOrEmpty(ip))
                    {
                        // 构建包含IP地址的Url  
                        string httpdnsUrl = ReplaceDomainWithIp(url, ip);
                        _logger.Info("发送http请求地址： " + url + "，转换后httpdnsUrl：" + httpdnsUrl);
                        return httpdnsUrl;
                    }
                }
            }
            return null;
        }


        public static string GetDomainFromUrlHost(string url)
        {
            try
            {
                // A relative or malformed URL makes new Uri throw UriFormatException, which gives
                // null here.
                Uri uri = new Uri(url);
                // 如果已经是IP地址，返回null    
                if (IsIpAddress(uri.Host))
                {
                    return null;
                }
                return uri.Host;
            }
            catch (UriFormatException)
            {
                return null; // 或者根据需要处理格式错误    
            }
        }

        public static string ReplaceDomainWithIp(string url, string newIp)
        {
            try
            {
                Uri uri = new Uri(url);
                // URLs that already hold an IP, or that fail to parse, come back unchanged.
                if (IsIpAddress(uri.Host))
                {
                    return url;
                }
                return url.Replace(uri.Host, newIp);
            }
            catch (Exception)
            {
                return url;
            }

        }

        public static bool IsIpAddress(string host)
        {
            // 简单的正则表达式匹配IP地址  
            string pattern = @"^(\d{1,3}\.){3}\d{1,3}$";
            return Regex.IsMatch(host, pattern);
        }

        public static string SelectOptimalIp(string[] ips)
        {
            // 实现选择一个IP的逻辑  
            // 随机选择一个IP地址
            if (ips == null || ips.Length == 0)
            {
                return null; // 或者根据需要返回缺省值  
            }
            // Each call takes an index from 0 to Length-1 using a new Random.
            Random random = new Random();
            int index = random.Next(ips.Length);
            return ips[index];
        }
    }
}
