/*
 * Static helpers that build a fixed-decimal number format string and test text with regexes for
 * unsigned integers and dotted IPv4 addresses.
 */
using System;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;


namespace MiveDor.Cashier.Infrastructure.Global
{
    //全局工具辅助类
    public class GlobalUtils
    {
        /// <summary>
        /// 生成重量、数量等小数的固定format"D2" =>"0.00"
        /// </summary>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static string BuildScaleFixedFormat(int decimals)
        {
            // Examples: 0 gives "0" and 3 gives "0.000"; a negative count throws.
            if (decimals < 0) throw new ArgumentOutOfRangeException("小数位数不能是负数");
            var sb = new StringBuilder();
            sb.Append("0");
            if (decimals > 0)
            {
                sb.Append(".");
                for (int i = 0; i < decimals; i++) sb.Append("0");
            }

            return sb.ToString();
        }

        /// <summary>
        /// 判断是否是整数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsInterger(string value)
        {
            string pattern = @"^\d*$";//整数：非负整数
            // Only digits are accepted, so "-5" and "1.5" return false. A null value makes
            // Regex.IsMatch throw ArgumentNullException.
            return Regex.IsMatch(value, pattern);
        }

        public static readonly Regex RegexIp = new Regex(@"^(25[0-5]|2[0-4]\d|1\d\d|[1-9]\d|\d)(\.(25[0-5]|2[0-4]\d|1\d\d|[1-9]\d|\d)){3}$");
        /// <summary>
        /// bite: 0, 255
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static bool IsIp(string ip)
        {
            // Null or whitespace input returns false without running the regex.
            if (string.IsNullOrWhiteSpace(ip))
            {
                return false;
            }

            return RegexIp.IsMatch(ip);
        }

    }

}
