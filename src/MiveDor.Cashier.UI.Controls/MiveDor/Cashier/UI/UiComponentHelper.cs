/*
 * An extension method that searches a visual tree depth-first for an element of type T with a
 * given Name. It visits each child before its descendants and the first match wins; null input, or
 * no match, gives null.
 */
using System.Windows;
using System.Windows.Media;

namespace MiveDor.Cashier.UI
{
    /// <summary>
    /// 可视树查找
    /// </summary>
    public static class UiComponentHelper
    {
        /// <summary>
        /// 在 parent 的可视树中（深度优先）查找名称为 name 的 T 类型元素，找不到返回 null
        /// </summary>
        public static T FindVisualChildItem<T>(this DependencyObject parent, string name) where T : FrameworkElement
        {
            if (parent == null)
            {
                return null;
            }

            var count = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // Both conditions must hold; an element with the right name but the wrong type is
                // skipped, though its children are still searched.
                if (child is T element && element.Name == name)
                {
                    return element;
                }

                // The recursion finishes the whole subtree of an earlier child before the next
                // sibling, so a deep match under an earlier child beats a later sibling. Only
                // elements already in the visual tree are found.
                var found = FindVisualChildItem<T>(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
