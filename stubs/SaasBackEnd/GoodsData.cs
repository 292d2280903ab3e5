// Stand-in for the SaaS back end's goods (product) service: the data it holds. The merchant's
// products as the goods service keeps them, their price changes, the stock of each spec with the
// receipts that changed it, suppliers and categories, and the versions of the product files' rows (the
// file store the product download reads). Tests put in products and read back what the program sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public sealed class GoodsData
    {
        private long _nextId = 900000;

        /// <summary>
        /// The products: productId, specId, pName, barCodes (array), categoryId, unitId,
        /// salePrice, vipPrice, purPrice, spStatus (1 on sale, 0 off), deleted.
        /// </summary>
        public List<JsonObject> Products { get; } = new List<JsonObject>();

        /// <summary>
        /// Price changes: productId, priceHistoryType (RetailPrice, MemberPrice,
        /// AverageImportPrice), beforePrice, afterPrice, diffPrice, createUser, createDate.
        /// </summary>
        public List<JsonObject> PriceChanges { get; } = new List<JsonObject>();

        /// <summary>
        /// The stock of each spec (productSpecId → quantity).
        /// </summary>
        public Dictionary<long, decimal> Stock { get; } = new Dictionary<long, decimal>();

        /// <summary>
        /// Stock receipts (in, out, check, waste) as received, with the path, the id and receipt
        /// number handed out, the store, the time and the account that made them (a check also
        /// with its checkList of quantities before and after).
        /// </summary>
        public List<JsonObject> Receipts { get; } = new List<JsonObject>();

        /// <summary>
        /// The stock operation types (the operate dictionary): businessType (1 purchase, 2
        /// purchase return, 7 check, 9 manual in/out, 15 waste ...), operateType, dictName,
        /// invFlag (2 in, 1 out) and businessMode, where they apply.
        /// </summary>
        public List<JsonObject> OperateDict { get; } = new List<JsonObject>();

        /// <summary>
        /// The cloud goods library (standard goods by barcode, for any merchant): id, barcode,
        /// name, price, unit, spec, madeIn, category, brandName.
        /// </summary>
        public List<JsonObject> CloudLibrary { get; } = new List<JsonObject>();

        /// <summary>
        /// The merchant's stock settings: inventoryWarning, negative (stock may go below 0),
        /// safetyQuantity (the default one), salePriceMode, warningDaysType,
        /// temporaryGoodsProfitRate.
        /// </summary>
        public JsonObject InventoryConfig { get; } = new JsonObject();

        /// <summary>
        /// What the cashier may do to products: addProductSwitch, modifyPriceSwitch,
        /// modifyProductSwitch ("1" allowed).
        /// </summary>
        public JsonObject ProductPermission { get; } = new JsonObject();

        /// <summary>
        /// The stock warning settings of each spec (productSpecId → inventoryWarning,
        /// customSafetyQuantity, expireDays, shelfLifeWarning, customShelfLife ... as set).
        /// </summary>
        public Dictionary<long, JsonObject> StockSettings { get; } = new Dictionary<long, JsonObject>();

        /// <summary>
        /// The specs whose replenishment warning the store ignores.
        /// </summary>
        public HashSet<long> IgnoredReplenish { get; } = new HashSet<long>();

        /// <summary>
        /// Suppliers: supplierId, supplierName, contacts, phone, address.
        /// </summary>
        public List<JsonObject> Suppliers { get; } = new List<JsonObject>();

        /// <summary>
        /// Categories: id, pcName, pcLevel, parentId, showNumber, dataStatus, deleted.
        /// </summary>
        public List<JsonObject> Categories { get; } = new List<JsonObject>();

        public long NextId()
        {
            return ++_nextId;
        }

        /// <summary>
        /// The rows of the product files as last published: "module/id" → the row and its version.
        /// </summary>
        private readonly Dictionary<string, Tuple<string, long>> _publishedRows = new Dictionary<string, Tuple<string, long>>();

        private readonly Dictionary<string, long> _firstVersions = new Dictionary<string, long>();

        private long _lastVersion;

        /// <summary>
        /// The lowest version a product file had when it was first published with rows (0 before).
        /// </summary>
        public long FirstVersion(string module)
        {
            return _firstVersions.TryGetValue(module, out var version) ? version : 0;
        }

        /// <summary>
        /// Publishes a product file's rows as they are now: a row new or changed since it was last
        /// published gets the next version, the others keep theirs. Answers the rows with their
        /// "version".
        /// </summary>
        public List<JsonObject> Publish(string module, List<JsonObject> rows)
        {
            foreach (var row in rows)
            {
                var key = module + "/" + row["id"];
                var text = row.ToJsonString();
                if (!_publishedRows.TryGetValue(key, out var published) || published.Item1 != text)
                {
                    published = Tuple.Create(text, ++_lastVersion);
                    _publishedRows[key] = published;
                }

                row["version"] = published.Item2;
            }

            if (!_firstVersions.ContainsKey(module) && rows.Count > 0)
            {
                _firstVersions[module] = rows.Min(r => (long)r["version"]);
            }

            return rows;
        }

        /// <summary>
        /// Adds a product the merchant already has (as if added earlier), with its stock.
        /// </summary>
        public JsonObject PutProduct(long productId, long specId, string name, string barCode, decimal salePrice, decimal vipPrice = 0, decimal purPrice = 0, decimal stock = 0)
        {
            var product = new JsonObject
            {
                ["productId"] = productId,
                ["specId"] = specId,
                ["pName"] = name,
                ["barCodes"] = new JsonArray(string.IsNullOrEmpty(barCode) ? new JsonNode[0] : new JsonNode[] { barCode }),
                ["salePrice"] = salePrice,
                ["vipPrice"] = vipPrice,
                ["purPrice"] = purPrice,
                ["spStatus"] = 1,
                ["deleted"] = false
            };
            Products.Add(product);
            Stock[specId] = stock;
            return product;
        }

        public JsonObject Product(long productId)
        {
            return Products.FirstOrDefault(p => (long)p["productId"] == productId && !(bool)p["deleted"]);
        }

        public JsonObject ProductBySpec(long specId)
        {
            return Products.FirstOrDefault(p => (long)p["specId"] == specId && !(bool)p["deleted"]);
        }

        /// <summary>
        /// The product (not deleted, other than exceptProductId) that has the barcode, or null.
        /// </summary>
        public JsonObject ProductByBarCode(string barCode, long exceptProductId = 0)
        {
            return Products.FirstOrDefault(p => !(bool)p["deleted"] && (long)p["productId"] != exceptProductId
                && p["barCodes"].AsArray().Any(c => (string)c == barCode));
        }

        public decimal StockOf(long specId)
        {
            return Stock.TryGetValue(specId, out var quantity) ? quantity : 0m;
        }
    }
}
