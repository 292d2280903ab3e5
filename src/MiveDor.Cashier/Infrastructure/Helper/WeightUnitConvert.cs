/*
 * Converts between weight units by looking up each unit's size in grams and dividing. Unit names
 * are trimmed and lower-cased before the lookup. If either unit is missing or unknown, the ratio
 * is 1, so the quantity passes through unchanged.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Global;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    /// <summary>
    /// 重量单位换算
    /// </summary>
    public static class WeightUnitConvert
    {
        /// <summary>
        /// 各单位对应的克数
        /// </summary>
        private static readonly Dictionary<string, decimal> _grams = new Dictionary<string, decimal>
        {
            { WeightUnits.Kilo, 1000m },
            { "公斤", 1000m },
            { "千克", 1000m },
            { WeightUnits.Jin, 500m },
            { WeightUnits.ShiJin, 500m },
            { WeightUnits.Unit500g, 500m },
            { WeightUnits.Unit50g, 50m },
            { "两", 50m },
            { "g", 1m },
            { "克", 1m },
        };

        /// <summary>
        /// 从fromUnit换算到toUnit的比例：fromUnit的数量乘以比例为toUnit的数量，如kg到斤为2。
        /// 任一单位不是重量单位时为1
        /// </summary>
        public static decimal GetRatio(string fromUnit, string toUnit)
        {
            // The input is trimmed and lower-cased, but the keys are used exactly as written, so a
            // key only matches in the form stored in the table.
            if (fromUnit == null || toUnit == null
                || !_grams.TryGetValue(fromUnit.Trim().ToLowerInvariant(), out var from)
                || !_grams.TryGetValue(toUnit.Trim().ToLowerInvariant(), out var to))
            {
                return 1m;
            }
            // The ratio is grams of fromUnit over grams of toUnit, so 千克 (1000) to 两 (50) gives
            // 20.
            return from / to;
        }
    }
}
