/*
 * Holds shared conversion constants and a full-width to half-width text converter. ToDBC maps the
 * ideographic space and the full-width ASCII block to their ASCII forms, and copies every other
 * character unchanged.
 */
using System;
using System.Text;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    /// <summary>
    /// 默认转换用到的常量与方法
    /// </summary>
    public static class DefaultConvert
    {
        /// <summary>
        /// 1970-01-01（本地时间），时间转秒数的起点
        /// </summary>
        public static readonly DateTime Dt1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);

        /// <summary>
        /// 1970-01-01 UTC
        /// </summary>
        public static readonly DateTimeOffset Dto1970 = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);

        /// <summary>
        /// 全角转半角，如"１２３"为"123"
        /// </summary>
        public static string ToDBC(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                // Null and empty input are returned as they are, so null stays null.
                return input;
            }

            var builder = new StringBuilder(input.Length);
            foreach (var c in input)
            {
                // U+3000 is the full-width (ideographic) space.
                if (c == '\u3000')
                {
                    builder.Append(' ');
                }
                else if (c > '\uFF00' && c < '\uFF5F')
                {
                    // The range U+FF01 to U+FF5E sits 0xFEE0 above ASCII, so '１' (U+FF11) becomes
                    // 0x31, which is '1'.
                    builder.Append((char)(c - 0xFEE0));
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }
    }
}
