/*
 * Splits a total among items in proportion to their weights. It writes AssignedValue onto the
 * given item objects and returns them in a new list sorted by descending weight. The last item,
 * the one with the lowest weight, takes whatever the rounding leaves.
 */
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Model.Algorithm;
using MiveDor.Cashier.Infrastructure.Validation;

namespace MiveDor.Cashier.Infrastructure.Algorithm
{
    public class WeightedSharer
    {
        public static List<WeightedItem> Share(decimal totalValue, List<WeightedItem> items, int roundDecimals)
        {
            //Param valid
            Assert.NotNull(items, "参数items不能为空");
            Assert.True(items.All(o => o.Id.IsNotNullAndEmpty()), "参数错误，传入项的id为空");
            Assert.GreaterThanOrEqualZero(roundDecimals, "保留的小数位数不能为负数");

            if (items.Count == 0)
            {
                return new List<WeightedItem>();
            }

            decimal itemsValue = items.Sum(o => o.WeightedValue);

            // When all weights are zero nothing is assigned, and the items come back unchanged and
            // unsorted, which avoids dividing by zero.
            if (itemsValue == 0)
                return items;

            var data = items.OrderByDescending(o => o.WeightedValue).ToList();//权值最大的那个作为余额承担者
            decimal assigned = 0;
            foreach (var item in data)
            {
                var index = data.IndexOf(item);

                if (index == data.Count - 1)
                {
                    // Example: a total of 10 with weights 2, 1, 1 at 2 decimals gives 5.00 and
                    // 2.50, so the last item gets 10 - 7.50 = 2.50.
                    item.AssignedValue = totalValue - assigned;
                    continue;
                }

                var assignValue = item.WeightedValue / itemsValue * totalValue;
                item.AssignedValue = assignValue.RoundFixed(roundDecimals);
                assigned += item.AssignedValue;
            }
            return data;
        }
    }
}
