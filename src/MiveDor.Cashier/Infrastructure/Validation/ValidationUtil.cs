/*
 * Low-level checks used by Assert: RequireNotEmpty and RequireNotNull throw ValidationException.
 * LimitInRangeForIncreasingOrDecreasing steps a numeric string by one inside bounds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows.Controls;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Infrastructure.Validation
{
    /// <summary>
    /// 验证工具类
    /// </summary>
    public static class ValidationUtil
    {
        public static void RequireNotEmpty(this object value, string message)
        {
            // Only one MoveNext is taken, so an enumerable is not walked in full. Strings hit the
            // whitespace test first, so "" and " " throw.
            if (value == null
                || value is string && string.IsNullOrWhiteSpace(value as string)
                || value is IEnumerable && !(value as IEnumerable).GetEnumerator().MoveNext())
                throw new ValidationException(message);
        }

        public static void RequireNotNull(object value, string message)
        {
            if (value == null)
                throw new ValidationException(message ?? "不能为空");
        }


        /// <summary>
        /// 测试增加或者减少后值是否在范围内
        /// </summary>
        /// <param name="isIncreasing">是否是增加值</param>
        /// <param name="currentValue">当前值</param>
        /// <param name="min">大于等于</param>
        /// <param name="max">小于等于</param>
        /// <returns>如果计算之后在这个范围内返回true</returns>
        public static bool LimitInRangeForIncreasingOrDecreasing(bool isIncreasing, long min, long max, string currentValue, out string nextValue)
        {
            bool isInRange = false;
            int number;
            // Unparsable text, or text outside the int range, counts as 0, so "" stepped up gives
            // "1" when max is at least 1.
            number = int.TryParse(currentValue, out number) ? number : 0;
            if (isIncreasing)
            {
                // Only the bound in the step's direction is checked. With min 1 and max 5, "5" up
                // returns false and "3" down gives "2"; a start below min can still step up.
                if ((number = number + 1) <= max)
                {
                    isInRange = true;
                }
            }
            else
            {
                if ((number = number - 1) >= min)
                {
                    isInRange = true;
                }
            }
            // On failure nextValue is the original string, not the parsed number, so "abc" stepped
            // down with min 0 stays "abc".
            nextValue = isInRange ? number.ToString() : currentValue;
            return isInRange;
        }
    }
}
