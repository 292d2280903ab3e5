/*
 * Adds RemoveAll to observable collections and removes the matches one at a time, so each removal
 * raises its own change notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MiveDor.Cashier.Common.Extens
{
    /// <summary>
    /// 移除列表中满足条件的元素
    /// </summary>
    public static class ObservableCollectionExtensions
    {
        public static void RemoveAll<T>(this ObservableCollection<T> collection, Func<T, bool> predicate)
        {
            // The matches are copied to a list first, because removing items while enumerating the
            // same collection would throw.
            foreach (var item in collection.Where(predicate).ToList())
            {
                collection.Remove(item);
            }
        }
    }
}
