/*
 * Adds an item to a collection only when no existing element has the same Guid from idSelector,
 * and returns whether the item was added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace System;

public static class CollectionExtensions
{
    public static bool TryAddDistinct<T>(this ICollection<T> collection, T item, Func<T, Guid> idSelector)
{
    // A linear scan calls idSelector on every element; an empty collection always accepts the
    // item.
    if (collection.Any(x => idSelector(x) == idSelector(item)))
        return false; // 已存在，不添加
    
    collection.Add(item);
    return true; // 添加成功
}
}
