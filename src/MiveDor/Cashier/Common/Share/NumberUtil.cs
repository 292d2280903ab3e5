/*
 * Decimal and numeric-string helpers used for amounts and stock: regex checks for numeric text,
 * sign flips, rounding through a fixed format string, percentage conversions and a base-62 encoder
 * for long values.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace MiveDor.Cashier.Common.Share
{
    public static class NumberUtil
    {
        // Base62字符集
        private static readonly char[] Base62Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz".ToCharArray();

        /// <summary>
        /// 字符串是否数字（支持正负小数）
        /// </summary>
        public static bool IsDigit(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            // The pattern requires at least one digit, so strings like "+", "." or "-." do not match,
            // while empty or whitespace input is rejected above.
            return Regex.IsMatch(value, @"^[+-]?(\d+[.]?\d*|[.]\d+)$");
        }
        /// <summary>
        /// 字符串是否整数
        /// </summary>
        public static bool IsInteger(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            // Optional sign, then digits only: "+7" and "-12" match, while "1.0" does not.
            return Regex.IsMatch(value, @"^[+-]?\d+$");
        }

        /// <summary>
        /// 判断是否整数
        /// </summary>
        public static bool IsInteger(decimal value)
        {
            // Floor equals the value only when there is no fractional part: 2.0m is integral,
            // while -1.5m floors to -2 and is not.
            return Math.Floor(value) == value;
        }
        /// <summary>
        /// 判断是否小数
        /// </summary>
        public static bool IsDecimals(decimal value)
        {
            return !IsInteger(value);
        }


        /// <summary>
        /// 将正数转换为负数
        /// </summary>
        public static decimal Negative(decimal value)
        {
            // Zero and negative values are returned unchanged.
            return (value > 0) ? -value : value;
        }

        /// <summary>
        /// 将相反数转换（正负互换）
        /// </summary>
        public static decimal Opposite(decimal value)
        {
            return value * -1;
        }

        /// <summary>
        /// 数值四舍五入到指定小数位数
        /// 适用于商品添加、商品折扣、库存等场景
        /// </summary>
        public static decimal RoundFixed(decimal value, int decimals)
        { 
            // Rounds by formatting and parsing back: with decimals 2 the format is "0.00", so
            // 2.345m becomes "2.35" and then 2.35, with midpoints going away from zero.
            string f = BuildScaleFixedFormat(decimals);
            return Convert.ToDecimal(value.ToString(f));
        }


        private static string BuildScaleFixedFormat(int decimals)
        {
            if (decimals < 0)
            {
                // Negative counts are rejected before any format is built.
                throw new ArgumentOutOfRangeException("小数位数不能是负数");
            }

            StringBuilder builder = new StringBuilder();
            builder.Append("0");

            // With zero decimals the format stays "0", which rounds to a whole number.
            if (decimals > 0)
            {
                builder.Append(".");
                for (int i = 0; i < decimals; i++)
                {
                    builder.Append("0");
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// 将百分比转为小数（10 转为 0.1）
        /// </summary>
        public static decimal ConvertPercentageToDecimal(decimal percentage)
        {
            // 12.5 becomes 0.125; results are cut to four places, so 33.33333 gives 0.3333.
            return RoundFixed(percentage / 100, 4);
        }


        /// <summary>
        /// 计算当前金额占总金额的百分比
        /// </summary>
        public static string ComputePercentString(decimal itemAmount, decimal totalAmount)
        {
            if (totalAmount == 0)
            {
                return "";
            }
            // The ### part drops a leading zero: 1 of 4 gives "25.00%", but 1 of 200 gives ".50%".
            // A zero total returns an empty string.
            return string.Format("{0:###.00}%", (itemAmount / totalAmount) * 100);
        }

        /// <summary>
        /// 计算当前金额占总金额的百分比
        /// </summary>
        public static decimal ComputePercent(decimal itemAmount, decimal totalAmount)
        {
            if (totalAmount == 0)
            {
                return 0;
            }
            // Returns the ratio, not a percentage: 1 of 3 gives 0.3333.
            return RoundFixed((itemAmount / totalAmount), 4);
        }

        /// <summary>
        /// 获取小数的位数
        /// </summary>
        public static int GetDecimalsCount(decimal value)
        {
            // Trailing zeros kept by the decimal's scale are trimmed first: 1.500m becomes "1.5"
            // and counts 1, while 10m becomes "1" and, having no point, counts 0.
            string num = value.ToString().TrimEnd('0');
            int index = num.IndexOf(".");
            if (index <= -1)
            {
                return 0;
            }
            return num.Length - index - 1;
        }


        /// <summary>
        /// 将long类型数值转换为ID62字符类型
        /// </summary> 
        public static string ToBase62(long value)
        {
            StringBuilder i = new StringBuilder();
            // Each remainder picks a character and is appended lowest-order first: 125 = 2×62+1
            // gives "12". Zero or negative input gives an empty string.
            for (; value > 0; value /= 62)
            {
                i.Append(Base62Chars[value % 62]);
            }
            return i.ToString();
        }
    }
}
