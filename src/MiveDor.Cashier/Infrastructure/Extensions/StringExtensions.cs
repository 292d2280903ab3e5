/*
 * String helpers, all extension methods except the static RemoveLastZero. They cover decimal-text
 * trimming, JSON and date conversion, comma and regex splitting, truncation, URL checks,
 * single-digit Chinese names, quote doubling and reversal. Most of them treat null or blank input
 * as a defined case instead of throwing. IsNumber, GetInt, GetDecimal and SubStringFontWidthFit
 * only forward to StringUtils, so their behavior is set there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MiveDor.Cashier.Infrastructure.Helper;
using Newtonsoft.Json;

namespace MiveDor.Cashier.Infrastructure.Extensions
{
    /// <summary>
    /// 字符串扩展
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// 字符串缺省值（无法取得值时显示）
        /// </summary>
        public const string String_DefaultValue = "--";

        /// <summary>
        /// 去掉小数最后的0，如"3.3900"为"3.39"，"3.00"为"3"
        /// </summary>
        public static string RemoveLastZero(string value)
        {
            // Without a '.', trailing zeros are significant: "300" stays "300" instead of being
            // trimmed to "3".
            if (string.IsNullOrWhiteSpace(value) || !value.Contains("."))
            {
                return value;
            }
            // Zeros are trimmed first, then a dangling point. "3.00" becomes "3." and then "3",
            // "0.0" becomes "0", and ".0" becomes an empty string.
            return value.TrimEnd('0').TrimEnd('.');
        }

        /// <summary>
        /// json转对象，空字符串返回默认值
        /// </summary>
        public static T GetObject<T>(this string json)
        {
            // Blank JSON returns default(T) (null for classes, 0 for int) without calling
            // Json.NET. Malformed JSON still throws from DeserializeObject.
            if (string.IsNullOrWhiteSpace(json))
            {
                return default;
            }
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// 转为时间，无法转换时为DateTime.MinValue
        /// </summary>
        public static DateTime ToDateTime(this string value)
        {
            // Parsing uses the current culture. Null, empty and unparsable text all give
            // DateTime.MinValue, so callers check for MinValue.
            return DateTime.TryParse(value, out var result) ? result : DateTime.MinValue;
        }

        /// <summary>
        /// 是否全为数字
        /// </summary>
        public static bool IsNumber(this string value)
        {
            return StringUtils.IsNumber(value);
        }

        /// <summary>
        /// 转为整数，无法转换时为0
        /// </summary>
        public static int GetInt(this string value)
        {
            return StringUtils.GetInt(value);
        }

        /// <summary>
        /// 转为小数，无法转换时为0
        /// </summary>
        public static decimal GetDecimal(this string value)
        {
            return StringUtils.GetDecimal(value);
        }

        /// <summary>
        /// 去掉首尾空白，null返回空字符串
        /// </summary>
        public static string SafeTrim(this string value)
        {
            return value?.Trim() ?? string.Empty;
        }

        /// <summary>
        /// 取最后length个字符，不足时返回原字符串
        /// </summary>
        public static string SubstringFromLast(this string value, int length)
        {
            // Null, and any string no longer than length, comes back as is. For example, "123456"
            // with length 4 gives "3456". length must not be negative.
            if (value == null || value.Length <= length)
            {
                return value;
            }
            return value.Substring(value.Length - length);
        }

        /// <summary>
        /// 逗号分隔的值转为列表，忽略空项，如"1,2,,3"为["1","2","3"]
        /// </summary>
        public static List<string> CommaSeperatedValueToList(this string value)
        {
            // A new list is returned on every path, never null, even for null or blank input.
            if (string.IsNullOrWhiteSpace(value))
            {
                return new List<string>();
            }
            // RemoveEmptyEntries drops only truly empty pieces; Trim followed by the Length filter
            // also drops whitespace-only ones, so " a, ,b " gives ["a","b"].
            return value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim())
                .Where(s => s.Length > 0)
                .ToList();
        }

        /// <summary>
        /// 逗号分隔的整数转为列表，忽略无法转换的项
        /// </summary>
        public static List<long> SpileStringToLongList(this string value)
        {
            var result = new List<long>();
            // Calling the extension on a null value is fine, because CommaSeperatedValueToList
            // handles null. Items are already trimmed. Unparsable or out-of-range items are
            // skipped and duplicates are kept: "1,x,1,99999999999999999999" gives [1,1].
            foreach (var item in value.CommaSeperatedValueToList())
            {
                if (long.TryParse(item, out var id))
                {
                    result.Add(id);
                }
            }
            return result;
        }

        /// <summary>
        /// 按正则表达式拆分，忽略空项
        /// </summary>
        public static string[] SplitRegex(this string value, string pattern)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new string[0];
            }
            // Regex.Split yields empty strings where the pattern matches at either end or twice in
            // a row, and they are removed here. For example, ",a,,b" split on "," gives ["a","b"].
            // Capturing groups in the pattern also add their matched text to the result.
            return Regex.Split(value, pattern).Where(s => s.Length > 0).ToArray();
        }

        /// <summary>
        /// 截取固定字符宽度字符串，中文算2
        /// </summary>
        public static string SubStringFontWidthFit(this string value, int lengthDBCS, bool upperWithOneHalf = true)
        {
            return StringUtils.SubStringFontWidthFit(value, lengthDBCS, upperWithOneHalf);
        }

        /// <summary>
        /// 是否http或https地址
        /// </summary>
        public static bool IsTrueUrl(this string value)
        {
            return Uri.TryCreate(value, UriKind.Absolute, out var uri)
                   && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// 一位数字转为中文，如"1"为"一"，"7"为"日"（星期）
        /// </summary>
        public static string OneBitNumberToChinese(this string value)
        {
            // Matching uses the trimmed text, but the default branch returns the untrimmed
            // original, and null returns null. "7" gives 日, and anything other than one digit,
            // such as "10", is returned unchanged.
            switch (value?.Trim())
            {
                case "0": return "零";
                case "1": return "一";
                case "2": return "二";
                case "3": return "三";
                case "4": return "四";
                case "5": return "五";
                case "6": return "六";
                case "7": return "日";
                case "8": return "八";
                case "9": return "九";
                default: return value;
            }
        }

        /// <summary>
        /// sql字符串值转义（单引号）
        /// </summary>
        public static string Escape(this string value)
        {
            // Only single quotes are changed, each one doubled: O'Brien becomes O''Brien. Null
            // stays null.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// 限制最大长度，超出部分截去；withEllipsis为true时截去后加"..."，null返回空字符串
        /// </summary>
        public static string Limit(this string value, int maxLength, bool withEllipsis)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value.Length <= maxLength)
            {
                return value;
            }
            // The suffix is added after cutting, so the result can be maxLength + 3 characters
            // long: "abcdef" with 4 and true gives "abcd...". maxLength must not be negative.
            return value.Substring(0, maxLength) + (withEllipsis ? "..." : string.Empty);
        }

        /// <summary>
        /// 字符串倒序，如"A123"为"321A"，null返回null
        /// </summary>
        public static string Reverse(this string value)
        {
            if (value == null)
            {
                return null;
            }
            var chars = value.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }
    }
}
