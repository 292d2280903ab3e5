// Stand-in for the SaaS back end's stock records (goods service, /open/receipt and
// /open/inventory/...): the stock operation types (operate dictionary), the lists and details of
// the stock receipts the program made (in, out, check, waste), a spec's last supplier and the
// stock and purchase prices of specs, the goods due for a stock check (not checked for a month,
// a quarter, a year, or with negative stock), computed from what the server holds (GoodsData.OperateDict,
// GoodsData.Receipts, GoodsData.Stock) for the store of the login. Data is answered
// as JSON text, newest receipt first, a page at a time (after lastId when given); a receipt's
// lines likewise.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class StockRecordEndpoints
    {
        public const string NoSuchReceipt = "单据不存在";

        private static readonly JsonSerializerOptions TextOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Register(BackEndServer server)
        {
            var goods = server.Data.Goods;
            Map(server, "open/inventory/common/operateDict", (account, model) => GoodsEndpoints.Ok(
                new JsonArray(goods.OperateDict.Where(e => Matches(e, model, "businessType") && Matches(e, model, "invFlag") && Matches(e, model, "businessMode"))
                    .Select(e => e.DeepClone()).ToArray()).ToJsonString(TextOptions)));
            Map(server, "open/receipt/list", (account, model) =>
            {
                var path = Str(model["invType"]) == "1" ? "/open/inventory/outbound" : "/open/inventory/inbound";
                var type = OperateType(goods, Str(model["businessType"]));
                var found = Receipts(goods, account, path, model, "receiptNo")
                    .Where(r => type == null || (Same(r["businessType"], type["businessType"]) && (type["operateType"] == null || Same(r["operateType"], type["operateType"]))));
                return List(found, model, r => InOut(goods, r));
            });
            Map(server, "open/receipt/detail", (account, model) => Detail(goods, account, model, r => InOut(goods, r), "/open/inventory/inbound", "/open/inventory/outbound"));
            Map(server, "open/inventory/check/list", (account, model) => List(
                Receipts(goods, account, "/open/inventory/check", model, "checkNo").Where(r => TypeIs(r, model, "checkType")), model, r => Check(goods, r)));
            Map(server, "open/inventory/check/detail", (account, model) => Detail(goods, account, model, r => Check(goods, r), "/open/inventory/check"));
            Map(server, "open/inventory/waste/list", (account, model) => List(
                Receipts(goods, account, "/open/inventory/waste", model, "wasteNo").Where(r => TypeIs(r, model, "wasteType")), model, r => Waste(goods, r)));
            Map(server, "open/inventory/common/getNewSupplier", (account, model) =>
            {
                var line = InboundLines(goods, account, model["productSpecId"]).LastOrDefault(l => Number(l.Receipt["supplierId"]) > 0);
                if (line.Receipt == null)
                {
                    return GoodsEndpoints.Ok();
                }

                var supplier = goods.Suppliers.FirstOrDefault(s => Same(s["supplierId"], line.Receipt["supplierId"]));
                return GoodsEndpoints.Ok(new JsonObject
                {
                    ["supplierId"] = line.Receipt["supplierId"].DeepClone(),
                    ["supplierName"] = (string)supplier?["supplierName"],
                    ["batchNo"] = (string)line.Receipt["receiptNo"] + "-" + (line.Index + 1)
                }.ToJsonString(TextOptions));
            });
            Map(server, "open/inventory/common/getBatchInventory", (account, model) => GoodsEndpoints.Ok(new JsonArray(
                (model["productSpecIdList"] as JsonArray ?? new JsonArray()).Select(id => Inventory(goods, account, id)).Where(n => n != null)
                    .Select(n => (JsonNode)n).ToArray()).ToJsonString(TextOptions)));
            Map(server, "open/inventory/check/statistics", (account, model) => GoodsEndpoints.Ok(new JsonObject
            {
                ["overMonth"] = DueForCheck(goods, account, 1).Count(),
                ["overQuarter"] = DueForCheck(goods, account, 2).Count(),
                ["overYear"] = DueForCheck(goods, account, 3).Count(),
                ["negativeInventory"] = DueForCheck(goods, account, 4).Count()
            }));
            Map(server, "open/product/inventory/list", (account, model) =>
            {
                var pageSize = Math.Max(1, (int)Number(model["pageSize"]));
                var lastId = (long)Number(model["lastId"]);
                var due = DueForCheck(goods, account, (int)Number(model["type"])).OrderBy(p => (long)p["specId"]).ToList();
                var page = lastId > 0
                    ? due.Where(p => (long)p["specId"] > lastId)
                    : due.Skip((Math.Max(1, (int)Number(model["pageNum"])) - 1) * pageSize);
                return GoodsEndpoints.Ok(new JsonObject
                {
                    ["productInventoryDtoList"] = new JsonArray(page.Take(pageSize).Select(p =>
                    {
                        var inventory = Inventory(goods, account, p["specId"]);
                        return (JsonNode)new JsonObject
                        {
                            ["id"] = p["productId"]?.DeepClone(),
                            ["specId"] = p["specId"]?.DeepClone(),
                            ["pName"] = (string)p["pName"],
                            ["barCode"] = BarCode(p),
                            ["invNum"] = goods.StockOf((long)p["specId"]),
                            ["avgPurchasePrice"] = Number(inventory["avgPurchasePrice"]),
                            ["lastPurchasePrice"] = Number(inventory["lastPurchasePrice"])
                        };
                    }).ToArray())
                });
            });
            Map(server, "open/inventory/waste/detail", (account, model) => Detail(goods, account, model, r => Waste(goods, r), "/open/inventory/waste"));
        }

        private static void Map(BackEndServer server, string path, Func<BackEndData.Account, JsonObject, BackEndResponse> answer)
        {
            server.Map(path, r =>
            {
                var account = server.Data.AccountByToken(r.Header("Authorization"));
                if (account == null)
                {
                    return GoodsEndpoints.Fail("登录已失效", code: LoginEndpoints.CodeUnauthorized.ToString());
                }

                var text = (string)r.Json["data"];
                return answer(account, string.IsNullOrEmpty(text) ? new JsonObject() : JsonNode.Parse(text).AsObject());
            });
        }

        /// <summary>
        /// The store's receipts of a path in the request's time span (startTime, endTime) whose
        /// number holds the one asked for, newest first.
        /// </summary>
        private static IEnumerable<JsonObject> Receipts(GoodsData goods, BackEndData.Account account, string path, JsonObject model, string numberField)
        {
            var number = Str(model[numberField]) ?? Str(model["receiptNo"]);
            var from = Str(model["startTime"]);
            var to = Str(model["endTime"]);
            return goods.Receipts
                .Where(r => (string)r["path"] == path && Same(r["storeId"], account.StoreId))
                .Where(r => string.IsNullOrEmpty(number) || ((string)r["receiptNo"]).Contains(number))
                .Where(r => (string.IsNullOrEmpty(from) || string.CompareOrdinal((string)r["createTime"], from) >= 0)
                    && (string.IsNullOrEmpty(to) || string.CompareOrdinal((string)r["createTime"], to) <= 0))
                .OrderByDescending(r => (long)r["id"]);
        }

        private static BackEndResponse List(IEnumerable<JsonObject> receipts, JsonObject model, Func<JsonObject, JsonObject> row)
        {
            var pageSize = (int)Number(model["pageSize"]);
            var lastId = (long)Number(model["lastId"]);
            var page = lastId > 0
                ? receipts.Where(r => (long)r["id"] < lastId)
                : receipts.Skip(Math.Max(0, (int)Number(model["pageNum"]) - 1) * pageSize);
            return GoodsEndpoints.Ok(new JsonArray(page.Take(pageSize > 0 ? pageSize : int.MaxValue).Select(r => (JsonNode)row(r)).ToArray()).ToJsonString(TextOptions));
        }

        private static BackEndResponse Detail(GoodsData goods, BackEndData.Account account, JsonObject model, Func<JsonObject, JsonObject> row, params string[] paths)
        {
            var receipt = goods.Receipts.FirstOrDefault(r => paths.Contains((string)r["path"]) && Same(r["storeId"], account.StoreId) && Same(r["id"], model["id"]));
            if (receipt == null)
            {
                return GoodsEndpoints.Fail(NoSuchReceipt);
            }

            // The receipt's lines come a page at a time: pageSize lines after the one whose id is lastId.
            var detail = row(receipt);
            var list = detail.First(p => p.Value is JsonArray).Key;
            var lines = detail[list].AsArray().ToList();
            var pageSize = (int)Number(model["pageSize"]);
            var last = lines.FindIndex(l => Same(l["id"], model["lastId"]));
            var after = Str(model["lastId"]) == null ? 0 : last < 0 ? lines.Count : last + 1;
            detail[list] = new JsonArray(lines.Skip(after).Take(pageSize > 0 ? pageSize : int.MaxValue).Select(l => l.DeepClone()).ToArray());
            return GoodsEndpoints.Ok(detail.ToJsonString(TextOptions));
        }

        /// <summary>
        /// A stock in or out receipt with its lines (quantity, purchase price and amount).
        /// </summary>
        private static JsonObject InOut(GoodsData goods, JsonObject receipt)
        {
            var inbound = (string)receipt["path"] == "/open/inventory/inbound";
            var lines = Rows(receipt[inbound ? "inboundList" : "outboundList"]).Select(row =>
            {
                var product = Product(goods, row["productSpecId"]);
                var quantity = Number(row[inbound ? "inboundQuantity" : "outboundQuantity"]);
                var price = inbound ? Number(row["purchasePrice"]) : Number(product?["purPrice"]);
                return (Quantity: quantity, Amount: quantity * price, Line: new JsonObject
                {
                    ["id"] = row["productSpecId"]?.DeepClone(),
                    ["productName"] = (string)product?["pName"],
                    ["productBarCode"] = BarCode(product),
                    ["actualInvNum"] = Text(quantity),
                    ["productPurchasePrice"] = Text(price),
                    ["productTotalPrice"] = Text(quantity * price)
                });
            }).ToList();
            var type = goods.OperateDict.FirstOrDefault(e => Same(e["businessType"], receipt["businessType"]) && (e["operateType"] == null || Same(e["operateType"], receipt["operateType"])));
            return new JsonObject
            {
                ["id"] = receipt["id"]?.DeepClone(),
                ["receiptNo"] = (string)receipt["receiptNo"],
                ["businessType"] = receipt["businessType"]?.ToString(),
                ["businessTypeConvert"] = (string)type?["dictName"],
                ["operateType"] = receipt["operateType"]?.ToString(),
                ["createTime"] = (string)receipt["createTime"],
                ["createUser"] = (string)receipt["createUser"],
                ["remark"] = (string)receipt["remark"],
                ["productCategoryNum"] = lines.Count.ToString(),
                ["total"] = Text(lines.Sum(l => l.Quantity)),
                ["totalPrice"] = Text(lines.Sum(l => l.Amount)),
                ["receiptList"] = new JsonArray(lines.Select(l => (JsonNode)l.Line).ToArray())
            };
        }

        /// <summary>
        /// A stock check with the quantities before and after of each line.
        /// </summary>
        private static JsonObject Check(GoodsData goods, JsonObject receipt)
        {
            var lines = Rows(receipt["checkList"]).ToList();
            return new JsonObject
            {
                ["id"] = receipt["id"]?.DeepClone(),
                ["checkNo"] = (string)receipt["receiptNo"],
                ["checkTypeConvert"] = TypeName(goods, 7, receipt["checkType"]),
                ["operateTime"] = (string)receipt["createTime"],
                ["createUser"] = (string)receipt["createUser"],
                ["reason"] = (string)receipt["invCheckMemo"],
                ["total"] = lines.Count.ToString(),
                ["checkList"] = new JsonArray(lines.Select(l => l.DeepClone()).ToArray())
            };
        }

        /// <summary>
        /// A waste receipt with the quantity and purchase value of each line.
        /// </summary>
        private static JsonObject Waste(GoodsData goods, JsonObject receipt)
        {
            var lines = Rows(receipt["wasteList"]).Select(row =>
            {
                var product = Product(goods, row["productSpecId"]);
                var quantity = Number(row["breakageQuantity"]);
                var price = Number(product?["purPrice"]);
                return new JsonObject
                {
                    ["id"] = row["productSpecId"]?.DeepClone(),
                    ["productName"] = (string)product?["pName"],
                    ["productBarCode"] = BarCode(product),
                    ["wasteQuantity"] = quantity,
                    ["wastePrice"] = price,
                    ["wasteTotalPrice"] = Text(quantity * price)
                };
            }).ToList();
            return new JsonObject
            {
                ["id"] = receipt["id"]?.DeepClone(),
                ["wasteNo"] = (string)receipt["receiptNo"],
                ["wasteTime"] = (string)receipt["createTime"],
                ["createUser"] = (string)receipt["createUser"],
                ["wasteReason"] = (string)receipt["wasteMemo"],
                ["wasteTypeConvert"] = TypeName(goods, 15, receipt["wasteType"]),
                ["wasteSpecies"] = lines.Count,
                ["total"] = Text(lines.Sum(l => (decimal)l["wasteQuantity"])),
                ["totalPrice"] = Text(lines.Sum(l => (decimal)l["wasteQuantity"] * (decimal)l["wastePrice"])),
                ["wasteList"] = new JsonArray(lines.Select(l => (JsonNode)l).ToArray())
            };
        }

        /// <summary>
        /// The stock of a spec with its average and last purchase prices (of the stock received,
        /// or the product's purchase price before any).
        /// </summary>
        private static JsonObject Inventory(GoodsData goods, BackEndData.Account account, JsonNode specId)
        {
            var product = Product(goods, specId);
            if (product == null)
            {
                return null;
            }

            var lines = InboundLines(goods, account, specId)
                .Select(l => (Quantity: Number(l.Line["inboundQuantity"]), Price: Number(l.Line["purchasePrice"]))).ToList();
            var purPrice = Number(product["purPrice"]);
            var quantity = lines.Sum(l => l.Quantity);
            return new JsonObject
            {
                ["productId"] = product["productId"]?.DeepClone(),
                ["productSpecId"] = product["specId"]?.DeepClone(),
                ["storeId"] = account.StoreId,
                ["invQuantity"] = Text(goods.StockOf((long)Number(specId))),
                ["avgPurchasePrice"] = Text(quantity > 0 ? Math.Round(lines.Sum(l => l.Quantity * l.Price) / quantity, 4) : purPrice),
                ["lastPurchasePrice"] = Text(lines.Count > 0 ? lines[^1].Price : purPrice)
            };
        }

        /// <summary>
        /// The products due for a stock check of a kind (1 not checked for a month, 2 a quarter, 3
        /// a year, never checked included; 4 stock below 0).
        /// </summary>
        private static IEnumerable<JsonObject> DueForCheck(GoodsData goods, BackEndData.Account account, int type)
        {
            var checks = goods.Receipts.Where(r => (string)r["path"] == "/open/inventory/check" && Same(r["storeId"], account.StoreId)).ToList();
            var today = DateTime.Today;
            var before = type == 1 ? today.AddMonths(-1) : type == 2 ? today.AddMonths(-3) : today.AddYears(-1);
            return goods.Products.Where(p => !(bool)p["deleted"]).Where(p =>
            {
                if (type == 4)
                {
                    return goods.StockOf((long)p["specId"]) < 0;
                }

                var last = checks.Where(c => Rows(c["invCheckList"]).Any(l => Same(l["productSpecId"], p["specId"])))
                    .Select(c => DateTime.Parse((string)c["createTime"], CultureInfo.InvariantCulture)).DefaultIfEmpty(DateTime.MinValue).Max();
                return last < before;
            });
        }

        /// <summary>
        /// The lines of the store's stock-in receipts for a spec, oldest first.
        /// </summary>
        private static IEnumerable<(JsonObject Receipt, JsonObject Line, int Index)> InboundLines(GoodsData goods, BackEndData.Account account, JsonNode specId)
        {
            return goods.Receipts
                .Where(r => (string)r["path"] == "/open/inventory/inbound" && Same(r["storeId"], account.StoreId))
                .OrderBy(r => (long)r["id"])
                .SelectMany(r => Rows(r["inboundList"]).Select((line, i) => (Receipt: r, Line: line, Index: i)))
                .Where(l => Same(l.Line["productSpecId"], specId));
        }

        /// <summary>
        /// The operation type a list asks for by its id (the operateType, or the businessType of a
        /// type without one); null when none is asked for.
        /// </summary>
        private static JsonObject OperateType(GoodsData goods, string id)
        {
            return string.IsNullOrEmpty(id)
                ? null
                : goods.OperateDict.FirstOrDefault(e => (e["operateType"] ?? e["businessType"])?.ToString() == id)
                  ?? new JsonObject { ["businessType"] = id };
        }

        private static string TypeName(GoodsData goods, int businessType, JsonNode operateType)
        {
            return (string)goods.OperateDict.FirstOrDefault(e => Same(e["businessType"], businessType) && Same(e["operateType"], operateType))?["dictName"];
        }

        private static bool TypeIs(JsonObject receipt, JsonObject model, string field)
        {
            return string.IsNullOrEmpty(Str(model[field])) || Same(receipt[field], model[field]);
        }

        /// <summary>
        /// An entry matches a filter field the request leaves out, or holds the same value.
        /// </summary>
        private static bool Matches(JsonObject entry, JsonObject model, string field)
        {
            return model[field] == null || Same(entry[field], model[field]);
        }

        private static bool Same(JsonNode a, JsonNode b)
        {
            return a != null && b != null && Text(a) == Text(b);
        }

        private static bool Same(JsonNode a, long b)
        {
            return a != null && Text(a) == b.ToString(CultureInfo.InvariantCulture);
        }

        private static JsonObject Product(GoodsData goods, JsonNode specId)
        {
            return goods.Products.FirstOrDefault(p => Same(p["specId"], specId));
        }

        private static string BarCode(JsonObject product)
        {
            return (string)(product?["barCodes"] as JsonArray)?.FirstOrDefault();
        }

        private static IEnumerable<JsonObject> Rows(JsonNode list)
        {
            return (list as JsonArray ?? new JsonArray()).Select(n => n.AsObject());
        }

        private static decimal Number(JsonNode node)
        {
            var text = node == null ? null : Text(node);
            return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0m;
        }

        private static string Str(JsonNode node)
        {
            return node == null ? null : Text(node);
        }

        private static string Text(JsonNode node)
        {
            return node is JsonValue value && value.TryGetValue<string>(out var s) ? s : node.ToJsonString();
        }

        private static string Text(decimal number)
        {
            return number.ToString("0.####", CultureInfo.InvariantCulture);
        }
    }
}
