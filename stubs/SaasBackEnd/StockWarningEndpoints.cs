// Stand-in for the SaaS back end's stock settings and warnings (goods service): the merchant's
// stock settings, a spec's warning settings (safety quantity, shelf life and its warning days),
// the specs to replenish (stock under the safety quantity, unless ignored), the batches of the
// stock received (what is left of each, the ones a stock out may take from, their expiry state;
// a batch's production date and shelf life may be corrected), and the counts of both warnings;
// computed from the products, stock, stock receipts and settings the server holds (GoodsData).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class StockWarningEndpoints
    {
        private static readonly JsonSerializerOptions TextOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private static readonly string[] SettingFields =
        {
            "inventoryWarning", "customSafetyQuantity", "expireDays", "expireType", "shelfLifeWarning", "customShelfLife", "productionDate"
        };

        public static void Register(BackEndServer server)
        {
            var goods = server.Data.Goods;
            Map(server, "open/base/config/getBasicPermission", model => GoodsEndpoints.Ok(new JsonObject
            {
                ["inventoryAuthorityResp"] = goods.InventoryConfig.DeepClone(),
                ["productPermission"] = goods.ProductPermission.DeepClone()
            }));
            Map(server, "open/inventory/authority/setting", model =>
            {
                if (Number(model["safetyQuantity"]) < 0)
                {
                    return GoodsEndpoints.Fail("安全库存不能小于0");
                }

                foreach (var field in model.ToList())
                {
                    goods.InventoryConfig[field.Key] = field.Value?.DeepClone();
                }

                return GoodsEndpoints.Ok();
            });
            Map(server, "open/inventory/authority/getSingle", model =>
            {
                var specId = (long)Number(model["productSpecId"]);
                var settings = goods.StockSettings.TryGetValue(specId, out var set) ? (JsonObject)set.DeepClone() : new JsonObject();
                settings["productSpecId"] = specId;
                settings["safetyQuantity"] = SafetyQuantity(goods, settings);
                return GoodsEndpoints.Ok(settings.ToJsonString(TextOptions));
            });
            Map(server, "open/inventory/authority/setSingle", model =>
            {
                var specId = (long)Number(model["productSpecId"]);
                if (goods.ProductBySpec(specId) == null)
                {
                    return GoodsEndpoints.Fail(GoodsEndpoints.NoSuchProduct);
                }

                var settings = new JsonObject();
                foreach (var field in SettingFields.Where(f => model[f] != null))
                {
                    settings[field] = model[field].DeepClone();
                }

                goods.StockSettings[specId] = settings;
                goods.IgnoredReplenish.Remove(specId);
                return GoodsEndpoints.Ok();
            });
            Map(server, "open/inventory/replenish/list", model =>
            {
                var all = Replenish(goods).ToList();
                var size = Math.Max(1, (int)Number(model["pageSize"]));
                var current = Math.Max(1, (int)Number(model["pageNum"]));
                return GoodsEndpoints.Ok(new JsonObject
                {
                    ["records"] = new JsonArray(all.Skip((current - 1) * size).Take(size).Select(r => (JsonNode)r).ToArray()),
                    ["total"] = all.Count,
                    ["size"] = size,
                    ["current"] = current,
                    ["pages"] = (all.Count + size - 1) / size
                }.ToJsonString(TextOptions));
            });
            Map(server, "open/inventory/replenish/ignore", model =>
            {
                var specId = (long)Number(model["productSpecId"]);
                if (!Replenish(goods).Any(r => (long)r["productSpecId"] == specId))
                {
                    return GoodsEndpoints.Fail("该商品无需补货");
                }

                goods.IgnoredReplenish.Add(specId);
                return GoodsEndpoints.Ok();
            });
            Map(server, "open/product/expire/list", model =>
            {
                var status = Str(model["status"]);
                var input = Str(model["input"]);
                var size = Math.Max(1, (int)Number(model["pageSize"]));
                var lastId = (long)Number(model["lastId"]);
                var batches = Batches(goods)
                    .Where(b => string.IsNullOrEmpty(status) || (string)b["dataStatus"] == status)
                    .Where(b => string.IsNullOrEmpty(input) || ((string)b["productName"] ?? "").Contains(input) || ((string)b["productBarCode"] ?? "") == input)
                    .Where(b => lastId <= 0 || (long)b["id"] < lastId)
                    .ToList();
                var page = lastId > 0 ? batches.Take(size) : batches.Skip((Math.Max(1, (int)Number(model["pageNum"])) - 1) * size).Take(size);
                return GoodsEndpoints.Ok(new JsonObject
                {
                    ["records"] = new JsonArray(page.Select(b => (JsonNode)b).ToArray()),
                    ["total"] = batches.Count.ToString(),
                    ["size"] = size.ToString()
                }.ToJsonString(TextOptions));
            });
            Map(server, "open/inventory/inventoryBatch", model =>
            {
                var size = Math.Max(1, (int)Number(model["pageSize"]));
                var current = Math.Max(1, (int)Number(model["pageNum"]));
                var batches = AllBatches(goods).Where(b => (long)b["productSpecId"] == (long)Number(model["specId"]) && Number(b["residualNum"]) > 0).ToList();
                if (model["sortRule"] != null && !(bool)model["sortRule"])
                {
                    batches.Reverse();
                }

                return GoodsEndpoints.Ok(new JsonObject
                {
                    ["records"] = new JsonArray(batches.Skip((current - 1) * size).Take(size).Select(b => (JsonNode)b).ToArray()),
                    ["total"] = batches.Count,
                    ["size"] = size,
                    ["current"] = current,
                    ["pages"] = (batches.Count + size - 1) / size
                }.ToJsonString(TextOptions));
            });
            Map(server, "open/product/expire/selectProductProductionTime", model =>
            {
                var line = BatchLine(goods, Str(model["batchNo"]));
                if (line == null)
                {
                    return GoodsEndpoints.Fail("批次不存在");
                }

                var specId = (long)Number(line["productSpecId"]);
                var answer = goods.StockSettings.TryGetValue(specId, out var settings) ? (JsonObject)settings.DeepClone() : new JsonObject();
                answer["productSpecId"] = specId;
                answer["productionDate"] = Str(line["producedDate"]);
                return GoodsEndpoints.Ok(answer.ToJsonString(TextOptions));
            });
            Map(server, "open/product/expire/updateProductProductionTime", model =>
            {
                var line = BatchLine(goods, Str(model["batchNo"]));
                if (line == null)
                {
                    return GoodsEndpoints.Fail("批次不存在");
                }

                line["producedDate"] = Str(model["productProductionTime"]);
                var specId = (long)Number(line["productSpecId"]);
                if (!goods.StockSettings.TryGetValue(specId, out var settings))
                {
                    settings = new JsonObject();
                    goods.StockSettings[specId] = settings;
                }

                foreach (var field in new[] { "expireDays", "expireType", "shelfLifeWarning", "customShelfLife" }.Where(f => model[f] != null))
                {
                    settings[field] = model[field].DeepClone();
                }

                return GoodsEndpoints.Ok();
            });
            Map(server, "open/inventory/common/getWarning", model => GoodsEndpoints.Ok(new JsonObject
            {
                ["inventoryWarningCount"] = Replenish(goods).Count(),
                ["shelfLifeWarningCount"] = Batches(goods).Count(b => (string)b["dataStatus"] == "1" || (string)b["dataStatus"] == "2")
            }.ToJsonString(TextOptions)));
        }

        private static void Map(BackEndServer server, string path, Func<JsonObject, BackEndResponse> answer)
        {
            server.Map(path, r =>
            {
                if (server.Data.AccountByToken(r.Header("Authorization")) == null)
                {
                    return GoodsEndpoints.Fail("登录已失效", code: LoginEndpoints.CodeUnauthorized.ToString());
                }

                var text = (string)r.Json["data"];
                return answer(string.IsNullOrEmpty(text) ? new JsonObject() : JsonNode.Parse(text).AsObject());
            });
        }

        /// <summary>
        /// The specs with the stock warning on (inventoryWarning "1") whose stock is under their
        /// safety quantity and not ignored, with the quantity to order.
        /// </summary>
        private static IEnumerable<JsonObject> Replenish(GoodsData goods)
        {
            foreach (var setting in goods.StockSettings.Where(s => Str(s.Value["inventoryWarning"]) == "1" && !goods.IgnoredReplenish.Contains(s.Key)))
            {
                var product = goods.ProductBySpec(setting.Key);
                var stock = goods.StockOf(setting.Key);
                var safety = SafetyQuantity(goods, setting.Value);
                if (product != null && stock < safety)
                {
                    yield return new JsonObject
                    {
                        ["productId"] = product["productId"]?.DeepClone(),
                        ["productSpecId"] = setting.Key,
                        ["productName"] = (string)product["pName"],
                        ["productBarCode"] = (string)(product["barCodes"] as JsonArray)?.FirstOrDefault(),
                        ["currentInventory"] = stock,
                        ["customSafetyQuantity"] = safety,
                        ["suggestionInventory"] = (safety - stock).ToString("0.###", CultureInfo.InvariantCulture)
                    };
                }
            }
        }

        /// <summary>
        /// The batches of the stock received for specs with a shelf life (expireDays), newest
        /// first, with their expiry state: "0" good, "1" within the warning days (customShelfLife)
        /// of its end, "2" past it, "3" without a production date.
        /// </summary>
        private static IEnumerable<JsonObject> Batches(GoodsData goods)
        {
            return AllBatches(goods).Where(b => b["dataStatus"] != null).Reverse();
        }

        /// <summary>
        /// Each line of a stock-in receipt is a batch (number: the receipt's, a dash, the line's),
        /// oldest first, with what is left of it after the stock out and waste lines that name it
        /// (invBatchNo), and its days left when its spec has a shelf life.
        /// </summary>
        private static IEnumerable<JsonObject> AllBatches(GoodsData goods)
        {
            var today = DateTime.Today;
            var taken = goods.Receipts.Where(r => (string)r["path"] == "/open/inventory/outbound" || (string)r["path"] == "/open/inventory/waste")
                .SelectMany(r => Rows(r["outboundList"]).Select(l => (Batch: Str(l["invBatchNo"]), Quantity: Number(l["outboundQuantity"])))
                    .Concat(Rows(r["wasteList"]).Select(l => (Batch: Str(l["invBatchNo"]), Quantity: Number(l["breakageQuantity"])))))
                .Where(t => !string.IsNullOrEmpty(t.Batch))
                .GroupBy(t => t.Batch)
                .ToDictionary(g => g.Key, g => g.Sum(t => t.Quantity));
            foreach (var receipt in goods.Receipts.Where(r => (string)r["path"] == "/open/inventory/inbound").OrderBy(r => (long)r["id"]))
            {
                var lines = Rows(receipt["inboundList"]).ToList();
                for (var i = 0; i < lines.Count; i++)
                {
                    var line = lines[i];
                    var specId = (long)Number(line["productSpecId"]);
                    var product = goods.Products.FirstOrDefault(p => (long)p["specId"] == specId);
                    if (product == null)
                    {
                        continue;
                    }

                    var batchNo = (string)receipt["receiptNo"] + "-" + (i + 1);
                    var total = Number(line["inboundQuantity"]);
                    var batch = new JsonObject
                    {
                        ["id"] = (long)receipt["id"] * 1000 + i,
                        ["productSpecId"] = specId,
                        ["batchNo"] = batchNo,
                        ["createDate"] = (string)receipt["createTime"],
                        ["productName"] = (string)product["pName"],
                        ["productBarCode"] = (string)(product["barCodes"] as JsonArray)?.FirstOrDefault(),
                        ["productPurchasePrice"] = Str(line["purchasePrice"]),
                        ["totalNum"] = total,
                        ["residualNum"] = total - (taken.TryGetValue(batchNo, out var used) ? used : 0m)
                    };
                    var produced = DateTime.TryParse(Str(line["producedDate"]), CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date.Date : (DateTime?)null;
                    batch["productProductionTime"] = produced?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    if (goods.StockSettings.TryGetValue(specId, out var settings) && Number(settings["expireDays"]) > 0)
                    {
                        var shelfLife = (int)Number(settings["expireDays"]);
                        var left = produced.HasValue ? (produced.Value.AddDays(shelfLife) - today).Days : 0;
                        batch["productExpireDays"] = shelfLife.ToString(CultureInfo.InvariantCulture);
                        batch["expireDays"] = left.ToString(CultureInfo.InvariantCulture);
                        batch["dataStatus"] = !produced.HasValue ? "3" : left < 0 ? "2" : left <= (int)Number(settings["customShelfLife"]) ? "1" : "0";
                    }

                    yield return batch;
                }
            }
        }

        /// <summary>
        /// The stock-in line of a batch number, or null.
        /// </summary>
        private static JsonObject BatchLine(GoodsData goods, string batchNo)
        {
            var dash = (batchNo ?? "").LastIndexOf('-');
            var receipt = dash < 0 ? null : goods.Receipts.FirstOrDefault(r => (string)r["path"] == "/open/inventory/inbound" && (string)r["receiptNo"] == batchNo.Substring(0, dash));
            var lines = Rows(receipt?["inboundList"]).ToList();
            return int.TryParse(batchNo?.Substring(dash + 1), out var n) && n >= 1 && n <= lines.Count ? lines[n - 1] : null;
        }

        private static IEnumerable<JsonObject> Rows(JsonNode list)
        {
            return (list as JsonArray ?? new JsonArray()).Select(n => n.AsObject());
        }

        /// <summary>
        /// The spec's own safety quantity, or the merchant's.
        /// </summary>
        private static decimal SafetyQuantity(GoodsData goods, JsonObject settings)
        {
            return Number(settings["customSafetyQuantity"] ?? goods.InventoryConfig["safetyQuantity"]);
        }

        private static string Str(JsonNode node)
        {
            return node == null ? null : node is JsonValue value && value.TryGetValue<string>(out var s) ? s : node.ToJsonString();
        }

        private static decimal Number(JsonNode node)
        {
            return decimal.TryParse(Str(node), NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0m;
        }
    }
}
