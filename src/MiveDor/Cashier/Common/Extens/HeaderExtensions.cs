/*
 * Masks credential headers before request headers are written to the log. It returns a new
 * dictionary and leaves the caller's dictionary as it was.
 */
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Common.Extens
{
    /// <summary>
    /// 敏感头部标识报错
    /// </summary>
    public static class HeaderExtensions
    {
        /// <summary>
        /// Matching ignores case, so keys such as authorization or COOKIE are masked as well.
        /// </summary>
        private static readonly HashSet<string> _sensitiveKeys = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
{
    "Authorization", "Cookie", "X-Api-Key"
};

        public static IDictionary<string, string> FilterSensitiveHeaders(
            this IDictionary<string, string> headers)
        {
            // A null dictionary yields null, which the request logger prints as 无.
            if (headers == null)
                return null;

            return headers.ToDictionary(
                h => h.Key,
                h => _sensitiveKeys.Contains(h.Key)
                    ? "【******】"
                    : h.Value
            );
        }
    }
}
