/*
 * Compares two objects, possibly of different types, by reflection. Each public instance property
 * of the left object is matched to a right-side property, either by the same name or through the
 * mapping. The first unequal pair ends the comparison. Properties with no readable, non-indexed
 * counterpart are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Product.Infrastructure.Utils
{
    /// <summary>
    /// 对象比较：按属性名比较两个对象（可为不同类型）的公共属性值
    /// </summary>
    public static class ObjectCompare
    {
        /// <summary>
        /// 左侧对象的每个可读公共属性，与右侧对象同名（或propertyMapping中映射的名称）的属性值都相等时返回true。
        /// 右侧没有对应属性的属性不参与比较；两者都为null时相等，只有一个为null时不等。
        /// </summary>
        /// <param name="left">左侧对象</param>
        /// <param name="right">右侧对象</param>
        /// <param name="propertyMapping">左侧属性名到右侧属性名的映射，null表示同名比较</param>
        public static bool CompareWithMapping(object left, object right, IDictionary<string, string> propertyMapping)
        {
            if (left == null || right == null)
            {
                return left == null && right == null;
            }
            var rightType = right.GetType();
            var properties = left.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0);
            foreach (var property in properties)
            {
                var rightName = property.Name;
                if (propertyMapping != null && propertyMapping.TryGetValue(property.Name, out var mappedName))
                {
                    rightName = mappedName;
                }
                // The lookup is case-sensitive, so a mapping must spell the right-hand name
                // exactly.
                var rightProperty = rightType.GetProperty(rightName, BindingFlags.Instance | BindingFlags.Public);
                if (rightProperty == null || !rightProperty.CanRead || rightProperty.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                // object.Equals uses the left value's Equals, so boxed numbers must share a type:
                // int 5 and long 5 compare unequal. Reference types without an override compare by
                // identity.
                if (!Equals(property.GetValue(left), rightProperty.GetValue(right)))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
