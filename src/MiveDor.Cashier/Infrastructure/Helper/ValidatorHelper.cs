/*
 * Checks user input against fixed regular expressions for mobile numbers, non-negative decimals,
 * decimals with at most two fractional digits, and Chinese characters. The decimal patterns also
 * accept partial input such as "" or "12.", so they can check text while it is still being typed.
 */
using System.Text.RegularExpressions;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    /// <summary>
    /// 输入校验
    /// </summary>
    public static class ValidatorHelper
    {
        /// <summary>
        /// Anchored at both ends: a '1' followed by exactly ten digits, 11 characters in all.
        /// </summary>
        private static readonly Regex MobileRegex = new Regex(@"^1\d{10}$");
        /// <summary>
        /// Matches "", ".", "12." and ".5", but rejects a sign, a second dot and any letters.
        /// </summary>
        private static readonly Regex DecimalRegex = new Regex(@"^\d*\.?\d*$");
        /// <summary>
        /// "12.34" and "12." pass, "12.345" fails because the optional group allows at most two
        /// digits after the dot.
        /// </summary>
        private static readonly Regex Decimal2Regex = new Regex(@"^\d*(\.\d{0,2})?$");
        /// <summary>
        /// Not anchored, so one character from U+4E00 to U+9FA5 anywhere in the string is enough.
        /// </summary>
        private static readonly Regex ChineseRegex = new Regex(@"[\u4e00-\u9fa5]");

        /// <summary>
        /// 是否手机号（1开头的11位数字）
        /// </summary>
        public static bool IsMobile(string value)
        {
            return !string.IsNullOrEmpty(value) && MobileRegex.IsMatch(value);
        }

        /// <summary>
        /// 是否非负小数（输入过程中允许以小数点结尾）
        /// </summary>
        public static bool ValidateDecimal(string value)
        {
            // Only null is rejected up front, so an empty string counts as valid here, unlike in
            // IsMobile.
            return value != null && DecimalRegex.IsMatch(value);
        }

        /// <summary>
        /// 是否最多两位小数的非负数（输入过程中允许以小数点结尾）
        /// </summary>
        public static bool IsDecimal2(string value)
        {
            return value != null && Decimal2Regex.IsMatch(value);
        }

        /// <summary>
        /// 是否含有汉字
        /// </summary>
        public static bool hasChinese(string value)
        {
            return !string.IsNullOrEmpty(value) && ChineseRegex.IsMatch(value);
        }
    }
}
