/*
 * Converts loosely typed values, such as database fields, to int, long, decimal, bool and
 * DateTime. The three numeric methods share one order. Null or DBNull gives the default. Strings
 * are trimmed and parsed with TryParse under the current culture. Any other value goes through
 * Convert inside a catch-all. ToBool and ToDateTime forward to MiveDor.Cashier helpers.
 */
using System;
using System.Globalization;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace Product.Infrastructure.Extensions
{
    /// <summary>
    /// 类型转换扩展：null、DBNull、空或无法转换时返回默认值
    /// </summary>
    public static class TypeConversionExtensions
    {
        /// <summary>
        /// 安全转换为整数，文本按指定的数字样式解析
        /// </summary>
        public static int ToInt(this object value, int defaultValue = 0, NumberStyles styles = NumberStyles.Integer)
        {
            // DBNull.Value is a singleton, so the reference comparison works, and a database NULL
            // cell yields defaultValue.
            if (value == null || value == DBNull.Value) return defaultValue;
            if (value is string str)
            {
                // Example: " 42 " gives 42. Both "1,000" and "4.5" fail under NumberStyles.Integer
                // and yield defaultValue; the first parses only if AllowThousands is passed, and
                // the second is not rounded.
                return int.TryParse(str.Trim(), styles, CultureInfo.CurrentCulture, out var result) ? result : defaultValue;
            }
            try
            {
                // Convert.ToInt32 rounds doubles and decimals to the nearest even integer, so 2.5
                // becomes 2 and 3.5 becomes 4. Overflow or an unconvertible type throws and lands
                // in the catch.
                return Convert.ToInt32(value, CultureInfo.CurrentCulture);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 安全转换为长整数，文本按指定的数字样式解析
        /// </summary>
        public static long ToLong(this object value, long defaultValue = 0, NumberStyles styles = NumberStyles.Integer)
        {
            if (value == null || value == DBNull.Value) return defaultValue;
            if (value is string str)
            {
                return long.TryParse(str.Trim(), styles, CultureInfo.CurrentCulture, out var result) ? result : defaultValue;
            }
            try
            {
                return Convert.ToInt64(value, CultureInfo.CurrentCulture);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 安全转换为decimal，文本按指定的数字样式解析（如NumberStyles.Currency允许货币符号和千分位）
        /// </summary>
        public static decimal ToDecimal(this object value, decimal defaultValue = decimal.Zero, NumberStyles styles = NumberStyles.Number)
        {
            if (value == null || value == DBNull.Value) return defaultValue;
            if (value is decimal dec) return dec;
            if (value is string str)
            {
                // NumberStyles.Number accepts thousands separators and a decimal point, so
                // "1,234.50" gives 1234.50 under a culture that uses those symbols.
                return decimal.TryParse(str.Trim(), styles, CultureInfo.CurrentCulture, out var result) ? result : defaultValue;
            }
            try
            {
                return Convert.ToDecimal(value, CultureInfo.CurrentCulture);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 安全转换为布尔
        /// </summary>
        public static bool ToBool(this object value, bool defaultValue = false)
        {
            return value.ToBoolean(defaultValue);
        }

        /// <summary>
        /// 转为时间，无法转换时为DateTime.MinValue
        /// </summary>
        public static DateTime ToDateTime(this string value)
        {
            return MiveDor.Cashier.Infrastructure.Extensions.StringExtensions.ToDateTime(value);
        }
    }
}
