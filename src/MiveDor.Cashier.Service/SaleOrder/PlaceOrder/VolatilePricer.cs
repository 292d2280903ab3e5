/*
 * Keeps prices that have changed at run time in one static dictionary shared by every
 * VolatilePricer instance, with string keys of two kinds. Member prices are keyed by spec id and
 * member level, and sale prices by spec id alone. The Record methods insert or overwrite an entry,
 * and the Get methods return null when no entry exists. Entries are never removed here, so a
 * recorded price stays in effect for the life of the process.
 */
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Service.Interface;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public class VolatilePricer
    {

        /// <summary>
        /// Static, so a price recorded through one instance is visible through every other.
        /// </summary>
        private static readonly Dictionary<string, decimal> _volatilePriceMap = new Dictionary<string, decimal>();

        /// <summary>
        /// Returns null when nothing is recorded, so callers can tell "no override" apart from a
        /// recorded price of 0.
        /// </summary>
        public decimal? GetMemberPrice(PosProductModelDto product, long memberLevelId)
        {
            string key = BuildMemberPriceKey(product.specId, memberLevelId);
            if (!_volatilePriceMap.ContainsKey(key))
            {
                return null;
            }

            return _volatilePriceMap[key];
        }

        public void RecordMemberPrice(long specId, long memberLevelId, decimal memberPrice)
        {
            // For example, specId 1001 and memberLevelId 3 give the key "1001_3_memberPrice";
            // recording again for the same pair overwrites the earlier price.
            string key = BuildMemberPriceKey(specId, memberLevelId);
            SaveKeyValue(key, memberPrice);
        }

        /// <summary>
        /// 根据商品规格编码获取变动过的商品销售价格（零售价）
        /// </summary>
        /// <param name="specId"></param>
        /// <returns></returns>
        public decimal? GetSalePrice(long specId)
        {
            // For example, specId 1001 gives the key "1001_salePrice"; the different suffix keeps
            // sale and member entries apart in the shared map.
            string key = BuildSalePriceKey(specId); ;
            if (!_volatilePriceMap.ContainsKey(key))
            {
                return null;
            }
            return _volatilePriceMap[key];
        }

        public void RecordSalePrice(long specId, decimal salePrice)
        {
            string key = BuildSalePriceKey(specId);
            SaveKeyValue(key, salePrice);
        }

        /// <summary>
        /// Upserts: an existing key is overwritten and a new key is added, so a second record for
        /// the same key never throws a duplicate-key error.
        /// </summary>
        private void SaveKeyValue(string key, decimal salePrice)
        {
            if (_volatilePriceMap.ContainsKey(key))
            {
                _volatilePriceMap[key] = salePrice;
                return;
            }
            _volatilePriceMap.Add(key, salePrice);
        }

        /// <summary>
        /// True whenever a member price has been recorded for the pair, including a recorded price
        /// of 0.
        /// </summary>
        public bool IsMemberLevelPriceEditted(long specId, long memberLevelId)
        {
            string key = BuildMemberPriceKey(specId, memberLevelId);
            return _volatilePriceMap.ContainsKey(key);
        }

        private static string BuildMemberPriceKey(long specId, long memberLevelId)
        {
            // Spec id and level id are joined with underscores, so each pair maps to its own key.
            return $"{specId}_{memberLevelId}_memberPrice";
        }

        private static string BuildSalePriceKey(long specId)
        {
            return $"{specId}_salePrice";
        }

        private static string BuildSalePriceKey(long specId, decimal salePrice)
        {
            return $"{specId}_{salePrice}_salePrice";
        }

        private static string BuildEdittedKey(long specId, long memberLevelId)
        {
            return $"{specId}_{memberLevelId}_editted";
        }
    }
}
