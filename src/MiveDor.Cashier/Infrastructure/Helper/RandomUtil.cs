/*
 * Produces random strings, inclusive-range integers and GUID text from one shared Random seeded
 * from a new GUID's hash code.
 */
using System;
using System.Text;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    public static class RandomUtil
    {
        private static readonly Random _random;

        static RandomUtil()
        {
            _random = new Random(Guid.NewGuid().GetHashCode());
        }

        public static string GetAlphaNumber(int length)
        {
            // The pool is 62 characters: digits, lowercase letters and uppercase letters.
            return GetRandomString(length, true, true, true, false, "");
        }

        public static string GetNumber(int length)
        {
            return GetRandomString(length, true, false, false, false, null);
        }

        public static int NextInt(int minValueIncluded, int maxValueIncluded)
        {
            // Random.Next excludes its upper bound, so one is added; e.g. (1, 6) can return 6.
            return _random.Next(minValueIncluded, maxValueIncluded + 1);
        }

        private static string GetRandomString(int length, bool useNum, bool useLowerAlpha, bool useUpperAlpha, bool useSpecial,
           string customChars)
        {
            var sb = new StringBuilder();
            // customChars comes first in the pool, and null is treated as empty.
            string str = customChars ?? "";
            if (useNum)
            {
                str += "0123456789";
            }
            if (useLowerAlpha)
            {
                str += "abcdefghijklmnopqrstuvwxyz";
            }
            if (useUpperAlpha)
            {
                str += "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            }
            if (useSpecial)
            {
                str += @"!""#$%&'()*+,-./:;<=>?@[\]^_`{|}~";
            }
            for (int i = 0; i < length; i++)
            {
                // Each position picks uniformly from the pool; a zero length returns an empty
                // string, while an empty pool with a positive length makes Substring throw.
                var r = str.Substring(RandomUtil._random.Next(0, str.Length), 1);
                sb.Append(r);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取Guid
        /// </summary>
        /// <returns></returns>
        public static string GetGuid()
        {
            var guid = Guid.NewGuid();
            // Format "N" gives 32 hex digits with no hyphens.
            return guid.ToString("N");
        }
    }
}
