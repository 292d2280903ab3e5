/*
 * Searches a byte array for a byte pattern, forwards or backwards, and converts between byte
 * arrays and hex strings. Both searches share one input guard. Each compares the pattern at every
 * candidate index with Skip/Take/SequenceEqual and returns the first matching index, or -1.
 * HexStringToBytes strips separator characters before parsing and returns null instead of throwing
 * on malformed input.
 */
using System;
using System.Linq;
using System.Text;


namespace MiveDor.Cashier.Infrastructure.Extensions
{
    public static class ByteArrayExtensions
    {

        public static int FindSequence(this byte[] source, int start, byte[] pattern)
        {
            // Null arrays, a pattern longer than the source, or a start outside 0..Length-1 give
            // -1 without searching.
            if (IsConditionInalid(source, start, pattern))
            {
                return -1;
            }
            for (int i = start; i < source.Length; i++)
            {
                // Near the end, Take returns fewer bytes than the pattern, so SequenceEqual fails
                // rather than reading out of range. Example: source {1,2,3,2,3}, pattern {2,3},
                // start 2: index 2 compares {3,2} and fails, index 3 matches, so the result is 3.
                if (source.Skip(i).Take(pattern.Length).SequenceEqual(pattern))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 从指定的起始位置开始，倒着查找byte[]中符合给定byte[]的第一次出现的位置
        /// </summary>
        /// <param name="source"></param>
        /// <param name="start"></param>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public static int FindSequenceReversed(this byte[] source, int start, byte[] pattern)
        {
            if (IsConditionInalid(source, start, pattern))
            {
                return -1;
            }

            // start counts bytes excluded from the end: the first candidate is the last index
            // where the pattern fits, moved back by start. Example, source {1,2,3,2,3} and pattern
            // {2,3}: start 0 begins at 3 and returns 3; start 1 begins at 2, rejects {3,2}, and
            // returns 1. If start exceeds Length − pattern.Length, the loop does not run and -1 is
            // returned.
            for (int i = source.Length - pattern.Length - start; i > -1; i--)
            {
                if (source.Skip(i).Take(pattern.Length).SequenceEqual(pattern))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 从最后倒着查找byte[]中符合给定byte[]的第一次出现的位置
        /// </summary>
        /// <param name="source">要搜索的二进制数组</param>
        /// <param name="pattern">要查找的二进制数组模式</param>
        /// <returns>找到的第一次出现的位置，如果没找到，返回-1</returns>
        public static int FindSequenceReversed(this byte[] source, byte[] pattern)
        {
            return source.FindSequenceReversed(0, pattern);
        }

        static bool IsConditionInalid(byte[] source, int start, byte[] pattern)
        {
            // start is checked against the source length alone. An empty pattern passes the guard
            // and matches at the first candidate index.
            return source == null || pattern == null || pattern.Length > source.Length || start < 0 || start > source.Length - 1;
        }

        public static string ToHexString(this byte[] bytes, bool upperCase = true)
        {
            // Null or empty input returns an empty string.
            if (bytes.IsNullOrEmpty())
            {
                return "";
            }

            var sb = new StringBuilder(256);
            foreach (var b in bytes)
            {
                // X2 and x2 pad each byte to two digits, so 0x0A becomes "0A" or "0a".
                var s = upperCase ? "X2" : "x2";
                sb.Append(b.ToString(s));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 转换为byte数组
        /// <para>即16进制字符串如 "3e 00 00 03 07 00 80 07 08 04 05 63 1b 03 20 05 01 F3 CE" 转换为字节数组</para>
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns>如果字符串无法转换，则返回null；</returns>
        public static byte[] HexStringToBytes(this string hexString)
        {
            try
            {
                //去掉干扰字符
                hexString = hexString.Replace(" ", "")
                    .Replace("0x", "").Replace("0X", "")
                    .Replace("-", "")
                    .Replace(":", "");
                // After spaces, "0x"/"0X", dashes and colons are stripped, an odd character count
                // cannot split into pairs, so null is returned. Example: "3e 00:FF" becomes
                // "3e00FF", which parses to {0x3E, 0x00, 0xFF}.
                if (hexString.Length % 2 != 0)
                {
                    return null;
                }

                // Each two-character slice is parsed in base 16. A non-hex character makes
                // Convert.ToByte throw FormatException, which is caught below and turned into
                // null.
                var r = Enumerable.Range(0, hexString.Length / 2)
                .Select(i => Convert.ToByte(hexString.Substring(i * 2, 2), 16))
                .ToArray();
                return r;
            }
            catch (InvalidCastException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (FormatException)
            {
                return null;
            }

        }
    }
}
