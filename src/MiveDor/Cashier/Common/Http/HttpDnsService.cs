/*
 * Resolves a host name to its IPv4 addresses and keeps each result for five minutes in a
 * case-insensitive cache shared by all callers. A blank host, a lookup with no IPv4 address, or a
 * socket or argument error all give null, and only a non-empty result is cached.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using NLog;

namespace MiveDor.Cashier.Common.Http
{
    /// <summary>
    /// 域名解析：解析出的地址缓存一段时间，解析失败时返回null由调用方使用原域名
    /// </summary>
    public static class HttpDnsService
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 解析结果缓存时长
        /// </summary>
        private static readonly TimeSpan CacheDuration = TimeSpan.FromMinutes(5);

        private static readonly ConcurrentDictionary<string, Tuple<string[], DateTime>> _cache =
            new ConcurrentDictionary<string, Tuple<string[], DateTime>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 解析域名为IP地址
        /// </summary>
        /// <param name="host">域名</param>
        /// <param name="useCache">是否使用缓存的解析结果</param>
        public static async Task<string[]> ResolveAsync(string host, bool useCache)
        {
            if (string.IsNullOrWhiteSpace(host))
            {
                return null;
            }

            // A cached entry is used only while its expiry is still ahead of now; with useCache
            // false the lookup always goes to DNS and then overwrites the entry.
            if (useCache && _cache.TryGetValue(host, out var cached) && cached.Item2 > DateTime.Now)
            {
                return cached.Item1;
            }

            try
            {
                var addresses = await Dns.GetHostAddressesAsync(host).ConfigureAwait(false);
                // IPv6 addresses are dropped, so a host with only IPv6 addresses returns null.
                var ips = addresses.Where(a => a.AddressFamily == AddressFamily.InterNetwork)
                    .Select(a => a.ToString())
                    .ToArray();
                if (ips.Length == 0)
                {
                    return null;
                }
                _cache[host] = Tuple.Create(ips, DateTime.Now.Add(CacheDuration));
                return ips;
            }
            catch (Exception ex) when (ex is SocketException || ex is ArgumentException)
            {
                _logger.Warn($"解析域名{host}失败：{ex.Message}");
                return null;
            }
        }
    }
}
