/*
 * Collects sequence and collection extensions under this project's namespace. The null and empty
 * checks, the comma join and the ObservableCollection Find all forward to the MiveDor.Cashier
 * IEnumerableExtensions and ListExtension helpers, so their results are exactly those helpers'
 * results. AddRange is the only logic written in this class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace Product.Infrastructure.Extensions
{
    /// <summary>
    /// 序列与集合扩展
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// 判断一个序列是否为Null或空序列
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
        {
            return IEnumerableExtensions.IsNullOrEmpty(enumerable);
        }

        /// <summary>
        /// 判断一个序列是否为非Null或非空序列
        /// </summary>
        public static bool IsNotNullAndEmpty<T>(this IEnumerable<T> enumerable)
        {
            return IEnumerableExtensions.IsNotNullAndEmpty(enumerable);
        }

        /// <summary>
        /// 用半角逗号联接序列各项
        /// </summary>
        public static string ToCommaSeparatedString<T>(this IEnumerable<T> enumerable, string enclosedBy = "")
        {
            return IEnumerableExtensions.ToCommaSeparatedString(enumerable, enclosedBy);
        }

        /// <summary>
        /// 查找第一个满足条件的项，找不到时返回默认值
        /// </summary>
        public static T Find<T>(this ObservableCollection<T> collection, Predicate<T> match)
        {
            return ListExtension.Find(collection, match);
        }

        /// <summary>
        /// 逐项添加到集合（每项触发一次集合变更通知）
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            // A null items sequence is a no-op rather than an error.
            if (items == null) return;
            // Items are enumerated once and added in source order, so a lazy query executes here.
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
