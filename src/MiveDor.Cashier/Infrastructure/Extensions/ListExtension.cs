using System;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Infrastructure.Extensions
{
    /// <summary>
    /// 列表扩展
    /// </summary>
    public static class ListExtension
    {
        /// <summary>
        /// 在整个 System.Collections.Generic.List&lt;T&gt; 中搜索与指定谓词所定义的条件相匹配的元素，并返回整个
        /// System.Collections.Generic.List&lt;T&gt; 中的第一个匹配元素。
        /// </summary>
        /// <typeparam name="T">列表元式类型</typeparam>
        /// <param name="list">列表</param>
        /// <param name="match"> System.Predicate`1 委托，它定义用于搜索的条件。</param>
        public static T Find<T>(this IList<T> list, Predicate<T> match)
        {
            // A concrete List<T> uses its own Find; any other IList<T> is copied to an array
            // first, so match sees a snapshot and a miss returns default(T).
            if (list is List<T> l1)
            {
                return l1.Find(match);
            }
            return list.ToArray().FirstOrDefault(e => match(e));
        }

        /// <summary>
        /// 在整个 System.Collections.Generic.List&lt;T&gt; 中搜索与指定谓词所定义的条件相匹配的元素，并返回整个
        /// System.Collections.Generic.List&lt;T&gt; 中的所有匹配元素。
        /// </summary>
        /// <typeparam name="T">列表元式类型</typeparam>
        /// <param name="list">列表</param>
        /// <param name="match"> System.Predicate`1 委托，它定义用于搜索的条件。</param>
        public static IList<T> FindAll<T>(this IList<T> list, Predicate<T> match)
        {
            // The result is always a new list, never the source, so adding to or removing from it
            // leaves the original list unchanged.
            if (list is List<T> l1)
            {
                return l1.FindAll(match);
            }
            // Copying to an array means match may add or remove items in the source list without
            // breaking the enumeration.
            return list.ToArray().Where(e => match(e)).ToList();
        }

        /// <summary>
        /// 交换基于指定索引数组表示的当前实例中指定位置的元素。
        /// </summary>
        /// <typeparam name="T">列表元式类型</typeparam>
        /// <param name="list">list</param>
        /// <param name="startIndex">第一个要交换的元素的从零开始的索引。</param>
        /// <param name="endIndex">第二个要交换的元素的从零开始的索引。</param>
        public static void Swap<T>(this List<T> list, int startIndex, int endIndex)
        {
            // Both indexes must be valid or the indexer throws. Equal indexes leave the list
            // unchanged.
            T temp = list[startIndex];
            list[startIndex] = list[endIndex];
            list[endIndex] = temp;
        }
    }
}
