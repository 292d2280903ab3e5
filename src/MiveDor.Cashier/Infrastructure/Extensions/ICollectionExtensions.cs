/*
 * Null-tolerant helpers for copying an ICollection<T> to an array and for adding elements
 * conditionally: skipping null values, skipping a null or empty source, or gated by a flag.
 * AddRangeIfNotNull feeds each element through AddIfNotNull, and AddRange adds to an
 * ObservableCollection one item at a time.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MiveDor.Cashier.Infrastructure.Extensions
{
    /// <summary>
    /// ICollection扩展方法
    /// </summary>
    public static class ICollectionExtensions
    {
        /// <summary>
        /// 将结果集转换为T[]
        /// <para>集合为Null 则返回null 集合为空集合则返回一个空数组</para>
        /// <para>集合没有成员则返回长度为0的数组</para>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static T[] ToArray<T>(this ICollection<T> collection)
        {
            if (collection == null)
            {
                return null;
            }

            // Locks on the collection object itself, so Count and CopyTo are consistent only
            // against other code that locks the same object. The array is sized from the Count
            // read inside the lock.
            lock (collection)
            {
                int count = collection.Count;
                if (count == 0)
                {
                    return new T[0];
                }
                T[] items = new T[count];
                collection.CopyTo(items, 0);
                return items;
            }
        }

        /// <summary>
        /// 添加元素 其值不为null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="value"></param>
        public static void AddIfNotNull<T>(this ICollection<T> collection, T value)
        {
            // For a non-nullable value type T, value != null is always true, so every value is
            // added.
            if (value != null)
            {
                collection.Add(value);
            }
        }

        /// <summary>
        /// 添加一个数组中不为Null的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="values"></param>
        public static void AddRangeIfNotNull<T>(this ICollection<T> collection, IEnumerable<T> values)
        {
            // values is enumerated once by the emptiness check and again by the loop. A null or
            // empty values adds nothing.
            if (values.IsNotNullAndEmpty())
            {
                foreach (T value in values)
                {
                    collection.AddIfNotNull(value);
                }
            }
        }

        /// <summary>
        /// 依次添加多个元素到ObservableCollection，每个元素各自触发一次集合变更通知；values为Null时不添加
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> values)
        {
            if (values == null)
            {
                return;
            }
            foreach (T value in values)
            {
                collection.Add(value);
            }
        }

        /// <summary>
        /// 如果condition为true时添加元素到集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="condition"></param>
        /// <param name="value"></param>
        public static void AddIf<T>(this ICollection<T> collection, bool condition, T value)
        {
            if (condition)
            {
                // Only the flag is checked, so a null value is still added when condition is true.
                collection.Add(value);
            }
        }
    }
}
