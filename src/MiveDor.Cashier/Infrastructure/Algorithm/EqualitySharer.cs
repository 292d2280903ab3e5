/*
 * Splits a total evenly across items, keyed by Id, and rounds each share. The last item takes the
 * rounding difference, so the shares add up exactly to the total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Model.Algorithm;

namespace MiveDor.Cashier.Infrastructure.Algorithm
{
    /// <summary>
    /// 平分算法器
    /// </summary>
    public class EqualitySharer
    {
        public List<QuantitiveItem> Share(IEnumerable<QuantitiveItem> quantitiveItems, decimal totalQuantity, int roundDecimals)
        {
            // 28 is the most decimal places Math.Round accepts for a decimal, so a larger value
            // would throw inside Math.Round.
            if (roundDecimals < 0 || roundDecimals > 28)
            {
                throw new ArgumentOutOfRangeException("roundDecimals值只能在0-28间");
            }
            if (quantitiveItems.IsNullOrEmpty())
            {
                return new List<QuantitiveItem>();
            }
            var sizeTotal = quantitiveItems.Count();
            var total2Share = totalQuantity;

            var aishare = Math.Round(total2Share / sizeTotal, roundDecimals);
            var aImachine = new List<QuantitiveItem>();
            for (int i = 0; i < sizeTotal - 1; i++)
            {
                aImachine.Add(new QuantitiveItem(quantitiveItems.ElementAt(i).Id, aishare));
            }
            // Example: a total of 10 over three items at 2 decimals gives 3.33, 3.33 and 10 - 6.66
            // = 3.34 for the last item.
            aImachine.Add(new QuantitiveItem(quantitiveItems.ElementAt(sizeTotal - 1).Id, total2Share - aishare * (sizeTotal - 1)));

            return aImachine;
        }
    }
}
