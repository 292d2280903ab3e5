using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Infrastructure.Extensions
{
    /// <summary>
    /// IEnumerable扩展方法
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// 判断一个序列是否为Null或空序列
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumerable"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
        {
            // Any() starts enumerating, so a lazy or one-shot sequence is run again, or consumed,
            // by later use.
            return enumerable == null || !enumerable.Any();
        }

        /// <summary>
        /// 判断一个序列是否为非Null或非空序列
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumerable"></param>
        /// <returns></returns>
        public static bool IsNotNullAndEmpty<T>(this IEnumerable<T> enumerable)
        {
            return !enumerable.IsNullOrEmpty();
        }

        /// <summary>
        /// 聚合整个Enumerable的内容，使用默认的分隔符（“,”，半角逗号）和值的字符串表示形式来联接Enumerable项
        /// </summary>
        /// <param name="enumerable"></param>
        /// <param name="enclosedBy"></param>
        /// <returns></returns>
        public static string ToCommaSeparatedString<T>(this IEnumerable<T> enumerable, string enclosedBy = "")
        {
            // Null or empty gives "". For example, [1, 2, 3] with "'" gives "'1','2','3'".
            if (enumerable.IsNullOrEmpty())
            {
                return "";
            }
            return string.Join(",", enumerable.Select(o => $"{enclosedBy}{o}{enclosedBy}"));
        }

        /// <summary>
        /// 聚合整个Enumerable的内容，使用指定的分隔符和值的字符串表示形式来联接Enumerable项
        /// </summary>
        /// <typeparam name="T">Enumerable中的源元素的类型</typeparam>
        /// <param name="enumerable">System.Collections.Generic.IEnumerable，其中包含要联接的项</param>
        /// <param name="connector">分隔符</param>
        /// <param name="enclosedBy">包围符</param>
        /// <returns></returns>
        public static string JoinToString<T>(this IEnumerable<T> enumerable, string connector, string enclosedBy = "")
        {
            // Unlike ToCommaSeparatedString there is no null check, so a null enumerable throws
            // from Select.
            return string.Join(connector ?? "", enumerable.Select(o => $"{enclosedBy}{o}{enclosedBy}"));
        }


        /// <summary>
        /// 聚合整个Enumerable的内容，使用"、"和值的字符串表示形式来联接Enumerable项。长度超过maxLimit时会追加"等"
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumerable"></param>
        /// <param name="enclosedBy"></param>
        /// <param name="maxLimit">最大限制。数据条数大于这个限制时会追加字符（limitExceededAppend）如果少于等于改限制则正常输出 为-1则为无限制</param>
        /// <param name="limitExceededAppend">超出大小时追加的字符 默认为"等"</param>
        /// <returns></returns>
        public static string JoinToStringWithCaesura<T>(this IEnumerable<T> enumerable, string enclosedBy = "",
            int maxLimit = -1, string limitExceededAppend = "等")
        {

            // Count() walks the whole sequence once before the join walks it again. ["a", "b",
            // "c"] with maxLimit 2 gives "a、b等", and with maxLimit 3 it gives "a、b、c".
            var ee = enumerable.Select(o => o);
            bool exceeded = maxLimit != -1 && maxLimit < enumerable.Count();
            if (exceeded)
            {
                ee = ee.Take(maxLimit);
            }

            string result = string.Join("、", ee.Select(o => $"{enclosedBy}{o}{enclosedBy}"));
            if (exceeded)
            {
                result += limitExceededAppend;
            }

            return result;
        }

        /// <summary>
        /// 与ToDictionary相同。
        /// <para>区别在于：
        ///     当Key重复时ToDictionary会阻止并抛出异常。而此方法会保留第一个Key。后续重复的Key会被忽略。
        /// </para>
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="enumerable"></param>
        /// <param name="keySelector"></param>
        /// <returns></returns>
        public static Dictionary<TKey, TSource> ToDictionaryUnique<TKey, TSource>(this IEnumerable<TSource> enumerable,
            Func<TSource, TKey> keySelector)
        {
            // Each item itself becomes the value.
            return enumerable.ToDictionaryUnique(keySelector, item => item);
        }

        /// <summary>
        /// 与ToDictionary相同。
        /// <para>区别在于：
        ///     当Key重复时ToDictionary会阻止并抛出异常。而此方法会保留第一个Key。后续重复的Key会被忽略。
        /// </para>
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TElement"></typeparam>
        /// <param name="enumerable"></param>
        /// <param name="keySelector"></param>
        /// <param name="elementSelector"></param>
        /// <returns></returns>
        public static Dictionary<TKey, TElement> ToDictionaryUnique<TKey, TElement, TSource>(this IEnumerable<TSource> enumerable,
            Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector)
        {
            var dict = new Dictionary<TKey, TElement>();
            // Null or empty input gives an empty dictionary, not null.
            if (enumerable.IsNullOrEmpty())
            {
                return dict;
            }
            foreach (TSource source in enumerable)
            {
                TKey key = keySelector.Invoke(source);
                // The first item per key wins, and elementSelector runs only for that item. A null
                // key throws from ContainsKey.
                if (!dict.ContainsKey(key))
                {
                    dict[key] = elementSelector.Invoke(source);
                }
            }
            return dict;
        }

        /// <summary>
        /// 剔除类型后创建一个新的List 如果Source为Null那么返回Null
        /// 参数需要List不能是Enumerable或者其他
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<T> NewList<T>(this List<T> source)
        {
            if (source == null)
            {
                return null;
            }

            // Shallow copy: a new list holding the same element references. Null input gives null.
            return source.Select(o => o).ToList();
        }

    }
}
