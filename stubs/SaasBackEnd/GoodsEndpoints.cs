// Stand-in for the SaaS back end's goods (product) service (/open/...): products added, edited,
// priced, shelved and deleted, their price history, stock in, out, check and waste, suppliers and
// categories, on the data the server holds (BackEndData.Goods). Requests are the program's signed
// envelopes ({"api_ver":..,"data":"<json>","key_sign":..}) with the login token; answers are the
// goods service's {"success":..,"code":..,"message":..,"data":..}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class GoodsEndpoints
    {
        public const string CodeSuccess = "200";
        public const string CodeFailed = "500";
        public const string NoSuchProduct = "商品不存在";
        public const string OutOfStock = "库存不足";
        public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// A JSON text carried in data keeps its characters as they are (the program strips
        /// backslashes from it before parsing).
        /// </summary>
        private static readonly JsonSerializerOptions TextOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Register(BackEndServer server)
        {
            var data = server.Data;
            Map(server, "open/product/common/add", (account, r) => AddProduct(data.Goods, Data(r)));
            Map(server, "open/product/common/addBatch", (account, r) => AddBatch(data.Goods, r));
            Map(server, "open/product/common/update", (account, r) => UpdateProduct(data.Goods, r));
            Map(server, "open/product/price/update", (account, r) => UpdatePrice(data.Goods, account, r));
            Map(server, "open/product/price/changeList", (account, r) => PriceChangeList(data.Goods, r));
            Map(server, "open/product/delete", (account, r) => DeleteProducts(data.Goods, r));
            Map(server, "open/product/batchUpdateStatus", (account, r) => UpdateStatus(data.Goods, r));
            Map(server, "open/inventory/inbound", (account, r) => Inbound(data.Goods, account, r));
            Map(server, "open/inventory/outbound", (account, r) => Outbound(data.Goods, account, r));
            Map(server, "open/inventory/check", (account, r) => Check(data.Goods, account, r));
            Map(server, "open/inventory/waste", (account, r) => Waste(data.Goods, account, r));
            Map(server, "open/inventory/supplier/list", (account, r) => SupplierList(data.Goods, r));
            Map(server, "open/inventory/supplier/create", (account, r) => CreateSupplier(data.Goods, r));
            Map(server, "open/product/category/save", (account, r) => SaveCategory(data.Goods, r));
            Map(server, "open/product/category/deleteTag", (account, r) => DeleteTag(data.Goods, r));
            Map(server, "open/product/category/delete", (account, r) => DeleteCategories(data.Goods, r));
            Map(server, "open/product/category/update", (account, r) => UpdateCategory(data.Goods, r));
            Map(server, "open/product/category/sort", (account, r) => SortCategories(data.Goods, r));
        }

        /// <summary>
        /// Success; data may be a JsonNode, a string or null.
        /// </summary>
        public static BackEndResponse Ok(JsonNode data = null, string message = "操作成功", JsonArray responseData = null)
        {
            var body = new JsonObject
            {
                ["success"] = true,
                ["code"] = CodeSuccess,
                ["message"] = message,
                ["data"] = data
            };
            if (responseData != null)
            {
                body["responseData"] = responseData;
            }

            return BackEndResponse.Json(body);
        }

        public static BackEndResponse Fail(string message, JsonNode data = null, string code = CodeFailed)
        {
            return BackEndResponse.Json(new JsonObject
            {
                ["success"] = false,
                ["code"] = code,
                ["message"] = message,
                ["data"] = data
            });
        }

        private static void Map(BackEndServer server, string path, Func<BackEndData.Account, BackEndRequest, BackEndResponse> answer)
        {
            server.Map(path, r =>
            {
                var account = server.Data.AccountByToken(r.Header("Authorization"));
                return account == null ? Fail("登录已失效", code: LoginEndpoints.CodeUnauthorized.ToString()) : answer(account, r);
            });
        }

        /// <summary>
        /// The request's data (a JSON text inside the signed envelope).
        /// </summary>
        private static JsonObject Data(BackEndRequest request)
        {
            var text = (string)request.Json["data"];
            return string.IsNullOrEmpty(text) ? new JsonObject() : JsonNode.Parse(text).AsObject();
        }

        /// <summary>
        /// A new product: the name is required and its barcodes must be new. Answers the new
        /// product's id, and in responseData the keys of the rows the program writes locally.
        /// </summary>
        private static BackEndResponse AddProduct(GoodsData goods, JsonObject model)
        {
            var name = (string)model["pName"];
            if (string.IsNullOrWhiteSpace(name))
            {
                return Fail("商品名称不能为空");
            }

            var codes = BarCodes(model);
            var used = codes.FirstOrDefault(c => goods.ProductByBarCode(c) != null);
            if (used != null)
            {
                return Fail("条码" + used + "已存在");
            }

            var productId = goods.NextId();
            var specId = goods.NextId();
            var product = new JsonObject
            {
                ["productId"] = productId,
                ["specId"] = specId,
                ["spStatus"] = (int)Decimal(model["pStatus"]),
                ["deleted"] = false
            };
            CopyFields(model, product, codes);
            goods.Products.Add(product);
            goods.Stock[specId] = Decimal(model["invNum"]);

            var keys = new JsonArray
            {
                Key("pos_product", productId),
                Key("pos_product_spec", specId),
                Key("pos_product_store_relation", goods.NextId()),
                Key("pos_product_extra", goods.NextId())
            };
            AddRelationKeys(goods, model, codes, keys);
            return Ok(productId.ToString(), responseData: keys);
        }

        /// <summary>
        /// New products, each added as AddProduct adds one (its barCode the one barcode, on sale).
        /// Answers the keys of each product added under the id the program gave it, and the ids
        /// of those refused with their messages.
        /// </summary>
        private static BackEndResponse AddBatch(GoodsData goods, BackEndRequest request)
        {
            var added = new JsonArray();
            var failed = new JsonArray();
            var messages = new List<string>();
            foreach (var item in Data(request)["productCommonAddBatchDtos"] as JsonArray ?? new JsonArray())
            {
                var model = (JsonObject)item.DeepClone();
                model["barCodeList"] = new JsonArray((JsonNode)(string)model["barCode"]);
                model["pStatus"] = 1m;
                var answer = JsonNode.Parse(AddProduct(goods, model).Body);
                if ((bool)answer["success"])
                {
                    added.Add(new JsonObject { ["id"] = (string)model["id"], ["productAddDataRespList"] = answer["responseData"].DeepClone() });
                }
                else
                {
                    failed.Add((string)model["id"]);
                    messages.Add((string)answer["message"]);
                }
            }

            return Ok(new JsonObject
            {
                ["productAddBatchDataRespList"] = added,
                ["addProductResultBean"] = new JsonObject { ["failIdList"] = failed, ["msg"] = string.Join("；", messages) }
            });
        }

        /// <summary>
        /// An edit of a product the service has; its barcodes may not be another product's.
        /// Answers in responseData the keys of the barcode and category rows, which the program
        /// writes anew.
        /// </summary>
        private static BackEndResponse UpdateProduct(GoodsData goods, BackEndRequest request)
        {
            var model = Data(request);
            var product = goods.Product((long)Decimal(model["productId"]));
            if (product == null)
            {
                return Fail(NoSuchProduct);
            }

            var codes = BarCodes(model);
            var used = codes.FirstOrDefault(c => goods.ProductByBarCode(c, (long)product["productId"]) != null);
            if (used != null)
            {
                return Fail("条码" + used + "已存在");
            }

            CopyFields(model, product, codes);
            product["spStatus"] = (int)Decimal(model["pStatus"]);
            var keys = new JsonArray { Key("pos_product_extra", goods.NextId()) };
            AddRelationKeys(goods, model, codes, keys);
            return Ok(product["productId"].ToString(), responseData: keys);
        }

        private static void CopyFields(JsonObject model, JsonObject product, List<string> codes)
        {
            product["pName"] = (string)model["pName"];
            product["barCodes"] = new JsonArray(codes.Select(c => (JsonNode)c).ToArray());
            product["categoryId"] = (long)Decimal(model["categoryId"]);
            product["unitId"] = (long)Decimal(model["unitId"]);
            product["salePrice"] = Decimal(model["salePrice"]);
            product["vipPrice"] = Decimal(model["vipPrice"]);
            product["purPrice"] = Decimal(model["purPrice"]);
            // the model names the weighing (WEIGHING, COUNT, else COMMON); rows carry 1, 2 or 0
            var weightWay = (string)model["weightWay"];
            product["weightWay"] = weightWay == "WEIGHING" ? 1 : weightWay == "COUNT" ? 2 : 0;
        }

        private static void AddRelationKeys(GoodsData goods, JsonObject model, List<string> codes, JsonArray keys)
        {
            foreach (var code in codes)
            {
                keys.Add(Key("pos_product_code", goods.NextId()));
            }

            var categories = new List<long>();
            if (Decimal(model["categoryId"]) > 0)
            {
                categories.Add((long)Decimal(model["categoryId"]));
            }

            categories.AddRange((model["tagList"] as JsonArray ?? new JsonArray())
                .Select(t => (long)Decimal(t["tagId"])).Where(id => id > 0));
            foreach (var category in categories.Distinct())
            {
                keys.Add(Key("product_category_relation", goods.NextId()));
            }
        }

        private static List<string> BarCodes(JsonObject model)
        {
            return (model["barCodeList"] as JsonArray ?? new JsonArray())
                .Select(c => (string)c)
                .Where(c => !string.IsNullOrWhiteSpace(c))
                .Distinct()
                .ToList();
        }

        private static JsonObject Key(string tableName, long id)
        {
            return new JsonObject { ["tableName"] = tableName, ["dataId"] = id.ToString() };
        }

        /// <summary>
        /// New sale, member and purchase prices of a product; each price that changes is recorded
        /// in its price history.
        /// </summary>
        private static BackEndResponse UpdatePrice(GoodsData goods, BackEndData.Account account, BackEndRequest request)
        {
            var model = Data(request);
            var product = goods.Product((long)Decimal(model["productId"]));
            if (product == null)
            {
                return Fail(NoSuchProduct);
            }

            var changes = new[]
            {
                Tuple.Create("salePrice", "RetailPrice"),
                Tuple.Create("vipPrice", "MemberPrice"),
                Tuple.Create("purPrice", "AverageImportPrice")
            };
            foreach (var change in changes)
            {
                var before = Decimal(product[change.Item1]);
                var after = Decimal(model[change.Item1]);
                if (before == after)
                {
                    continue;
                }

                goods.PriceChanges.Add(new JsonObject
                {
                    ["productId"] = (long)product["productId"],
                    ["priceHistoryType"] = change.Item2,
                    ["beforePrice"] = before,
                    ["afterPrice"] = after,
                    ["diffPrice"] = after - before,
                    ["priceHistoryReason"] = "商品改价",
                    ["createUser"] = account.AccountName,
                    ["createDate"] = DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture)
                });
                product[change.Item1] = after;
            }

            return Ok();
        }

        /// <summary>
        /// A page of a product's price history, newest first, of one price type and one operator
        /// when asked; data is the page as a JSON text.
        /// </summary>
        private static BackEndResponse PriceChangeList(GoodsData goods, BackEndRequest request)
        {
            var model = Data(request);
            var productId = (long)Decimal(model["productId"]);
            var type = (string)model["priceHistoryTypeEnum"];
            var user = (string)model["createUser"];
            var pageNum = Math.Max(1, (int)Decimal(model["pageNum"]));
            var pageSize = Math.Max(1, (int)Decimal(model["pageSize"]));
            var found = goods.PriceChanges
                .Where(c => (long)c["productId"] == productId)
                .Where(c => string.IsNullOrEmpty(type) || (string)c["priceHistoryType"] == type)
                .Where(c => string.IsNullOrEmpty(user) || (string)c["createUser"] == user)
                .Reverse()
                .ToList();
            var page = new JsonObject
            {
                ["records"] = new JsonArray(found.Skip((pageNum - 1) * pageSize).Take(pageSize).Select(c => c.DeepClone()).ToArray()),
                ["total"] = found.Count,
                ["size"] = pageSize,
                ["current"] = pageNum,
                ["pages"] = ((found.Count + pageSize - 1) / pageSize).ToString()
            };
            return Ok(page.ToJsonString(TextOptions));
        }

        /// <summary>
        /// Deletes products; a product with stock is deleted only when the deletion is confirmed
        /// (deleteConfirmFlag), otherwise the answer names it (data: type, msg, productNameList).
        /// </summary>
        private static BackEndResponse DeleteProducts(GoodsData goods, BackEndRequest request)
        {
            var model = Data(request);
            var products = Ids(model["productIds"]).Select(goods.Product).ToList();
            if (products.Any(p => p == null))
            {
                return Fail(NoSuchProduct);
            }

            var withStock = products.Where(p => goods.StockOf((long)p["specId"]) > 0).ToList();
            if (withStock.Any() && model["deleteConfirmFlag"]?.GetValue<bool>() != true)
            {
                var result = new JsonObject
                {
                    ["type"] = 1,
                    ["msg"] = "商品有库存，确认删除吗",
                    ["productNameList"] = new JsonArray(withStock.Select(p => (JsonNode)(string)p["pName"]).ToArray())
                };
                return Fail("商品有库存", result.ToJsonString(TextOptions));
            }

            products.ForEach(p => p["deleted"] = true);
            return Ok();
        }

        /// <summary>
        /// Puts products on sale (pStatus 1) or takes them off (0).
        /// </summary>
        private static BackEndResponse UpdateStatus(GoodsData goods, BackEndRequest request)
        {
            var model = Data(request);
            var products = Ids(model["productIds"]).Select(goods.Product).ToList();
            if (products.Count == 0 || products.Any(p => p == null))
            {
                return Fail(NoSuchProduct);
            }

            products.ForEach(p => p["spStatus"] = (int)Decimal(model["pStatus"]));
            return Ok();
        }

        /// <summary>
        /// Stock in: each listed spec gains its quantity. Answers the receipt (data as JSON text).
        /// </summary>
        private static BackEndResponse Inbound(GoodsData goods, BackEndData.Account account, BackEndRequest request)
        {
            var model = Data(request);
            var lines = Lines(goods, model["inboundList"], "inboundQuantity");
            if (lines == null || lines.Any(l => l.Quantity <= 0))
            {
                return Fail(NoSuchProduct);
            }

            var total = 0m;
            foreach (var line in lines)
            {
                goods.Stock[line.SpecId] = goods.StockOf(line.SpecId) + line.Quantity;
                total += line.Quantity * Decimal(line.Row["purchasePrice"]);
            }

            var receipt = Receipt(goods, account, request, model, "RK");
            receipt["businessTypeConvert"] = model["businessType"]?.ToString();
            receipt["inboundQuantity"] = Quantity(lines.Sum(l => l.Quantity));
            receipt["inboundTotalPrice"] = total.ToString("0.00", CultureInfo.InvariantCulture);
            receipt["productTotal"] = lines.Count;
            return Ok(receipt.ToJsonString(TextOptions));
        }

        /// <summary>
        /// Stock out: each listed spec loses its quantity; more than its stock is refused.
        /// </summary>
        private static BackEndResponse Outbound(GoodsData goods, BackEndData.Account account, BackEndRequest request)
        {
            var model = Data(request);
            var lines = Lines(goods, model["outboundList"], "outboundQuantity");
            if (lines == null)
            {
                return Fail(NoSuchProduct);
            }

            var short1 = lines.FirstOrDefault(l => l.Quantity > goods.StockOf(l.SpecId));
            if (short1 != null)
            {
                return Fail(OutOfStock + "：" + (string)short1.Product["pName"]);
            }

            var total = 0m;
            foreach (var line in lines)
            {
                goods.Stock[line.SpecId] -= line.Quantity;
                total += line.Quantity * Decimal(line.Product["purPrice"]);
            }

            var receipt = Receipt(goods, account, request, model, "CK");
            receipt["businessTypeConvert"] = model["businessType"]?.ToString();
            receipt["outboundQuantity"] = Quantity(lines.Sum(l => l.Quantity));
            receipt["outboundTotalPrice"] = total.ToString("0.00", CultureInfo.InvariantCulture);
            receipt["productTotal"] = lines.Count;
            return Ok(receipt.ToJsonString(TextOptions));
        }

        /// <summary>
        /// Stock check: each listed spec's stock becomes the counted quantity. Answers the check
        /// (data as an object) with the gain or loss of each line.
        /// </summary>
        private static BackEndResponse Check(GoodsData goods, BackEndData.Account account, BackEndRequest request)
        {
            var model = Data(request);
            var lines = Lines(goods, model["invCheckList"], "checkQuantity");
            if (lines == null || lines.Any(l => l.Quantity < 0))
            {
                return Fail(NoSuchProduct);
            }

            var checkList = new JsonArray();
            foreach (var line in lines)
            {
                var before = goods.StockOf(line.SpecId);
                goods.Stock[line.SpecId] = line.Quantity;
                checkList.Add(new JsonObject
                {
                    ["id"] = line.SpecId,
                    ["productName"] = (string)line.Product["pName"],
                    ["productBarCode"] = (string)line.Product["barCodes"].AsArray().FirstOrDefault(),
                    ["checkQuantity"] = Quantity(before),
                    ["checkAfterQuantity"] = Quantity(line.Quantity),
                    ["checkUpNum"] = Quantity(line.Quantity - before)
                });
            }

            var receipt = Receipt(goods, account, request, model, "PD");
            goods.Receipts[^1]["checkList"] = checkList.DeepClone();
            return Ok(new JsonObject
            {
                ["checkNo"] = (string)receipt["receiptNo"],
                ["checkTypeConvert"] = model["checkType"]?.ToString(),
                ["createUser"] = account.AccountName,
                ["operateTime"] = (string)receipt["createTime"],
                ["reason"] = (string)model["invCheckMemo"],
                ["total"] = lines.Count.ToString(),
                ["checkList"] = checkList
            });
        }

        /// <summary>
        /// Waste: each listed spec loses the broken quantity; more than its stock is refused.
        /// </summary>
        private static BackEndResponse Waste(GoodsData goods, BackEndData.Account account, BackEndRequest request)
        {
            var model = Data(request);
            var lines = Lines(goods, model["wasteList"], "breakageQuantity");
            if (lines == null || lines.Any(l => l.Quantity <= 0))
            {
                return Fail(NoSuchProduct);
            }

            var short1 = lines.FirstOrDefault(l => l.Quantity > goods.StockOf(l.SpecId));
            if (short1 != null)
            {
                return Fail(OutOfStock + "：" + (string)short1.Product["pName"]);
            }

            lines.ForEach(l => goods.Stock[l.SpecId] -= l.Quantity);
            var receipt = Receipt(goods, account, request, model, "BS");
            return Ok(new JsonObject
            {
                ["wasteNo"] = (string)receipt["receiptNo"],
                ["createUser"] = account.AccountName,
                ["wasteTime"] = (string)receipt["createTime"],
                ["wasteReason"] = (string)model["wasteMemo"],
                ["wasteTypeConvert"] = (string)model["wasteType"],
                ["wasteSpecies"] = lines.Count.ToString(),
                ["total"] = Quantity(lines.Sum(l => l.Quantity))
            }.ToJsonString(TextOptions));
        }

        private sealed class Line
        {
            public JsonObject Row;
            public JsonObject Product;
            public long SpecId;
            public decimal Quantity;
        }

        /// <summary>
        /// The lines of a stock receipt with their products; null when a line names no product
        /// the service has.
        /// </summary>
        private static List<Line> Lines(GoodsData goods, JsonNode list, string quantityField)
        {
            var lines = (list as JsonArray ?? new JsonArray()).Select(n => n.AsObject()).Select(row => new Line
            {
                Row = row,
                SpecId = (long)Decimal(row["productSpecId"]),
                Product = goods.ProductBySpec((long)Decimal(row["productSpecId"])),
                Quantity = Decimal(row[quantityField])
            }).ToList();
            return lines.Count == 0 || lines.Any(l => l.Product == null) ? null : lines;
        }

        private static JsonObject Receipt(GoodsData goods, BackEndData.Account account, BackEndRequest request, JsonObject model, string prefix)
        {
            var id = goods.NextId();
            var receipt = new JsonObject
            {
                ["receiptNo"] = prefix + id,
                ["createUser"] = account.AccountName,
                ["createTime"] = DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture),
                ["remark"] = (string)model["remark"]
            };
            var record = (JsonObject)model.DeepClone();
            record["path"] = request.Path;
            record["receiptNo"] = (string)receipt["receiptNo"];
            record["id"] = id;
            record["storeId"] = account.StoreId;
            record["createTime"] = (string)receipt["createTime"];
            record["createUser"] = account.AccountName;
            goods.Receipts.Add(record);
            return receipt;
        }

        /// <summary>
        /// The suppliers whose name holds the search value (all without one); data as JSON text.
        /// </summary>
        private static BackEndResponse SupplierList(GoodsData goods, BackEndRequest request)
        {
            var search = (string)Data(request)["searchValue"] ?? "";
            var found = goods.Suppliers.Where(s => ((string)s["supplierName"]).Contains(search)).Select(s => s.DeepClone()).ToArray();
            return Ok(new JsonArray(found).ToJsonString(TextOptions));
        }

        /// <summary>
        /// A new supplier; the name is required and must be new.
        /// </summary>
        private static BackEndResponse CreateSupplier(GoodsData goods, BackEndRequest request)
        {
            var model = Data(request);
            var name = (string)model["supplierName"];
            if (string.IsNullOrWhiteSpace(name))
            {
                return Fail("供应商名称不能为空");
            }

            if (goods.Suppliers.Any(s => (string)s["supplierName"] == name))
            {
                return Fail("供应商名称已存在");
            }

            goods.Suppliers.Add(new JsonObject
            {
                ["supplierId"] = goods.NextId(),
                ["supplierName"] = name,
                ["contacts"] = (string)model["contacts"],
                ["phone"] = (string)model["phone"],
                ["address"] = (string)model["address"]
            });
            return Ok();
        }

        /// <summary>
        /// New categories of one level (under level1Id for level 2); a name may be used once under
        /// one parent. Answers the new ids as the text "[id,...]".
        /// </summary>
        private static BackEndResponse SaveCategory(GoodsData goods, BackEndRequest request)
        {
            var model = Data(request);
            var parentId = (long)Decimal(model["level1Id"]);
            var level = (int)Decimal(model["pcLevel"]);
            var ids = new List<long>();
            foreach (var vo in model["categoryVoList"] as JsonArray ?? new JsonArray())
            {
                var name = (string)vo["pcName"];
                if (string.IsNullOrWhiteSpace(name))
                {
                    return Fail("分类名称不能为空");
                }

                if (goods.Categories.Any(c => (long)c["parentId"] == parentId && (string)c["pcName"] == name && !IsDeleted(c)))
                {
                    return Fail("分类名称已存在");
                }

                var id = goods.NextId();
                goods.Categories.Add(new JsonObject
                {
                    ["id"] = id,
                    ["pcName"] = name,
                    ["pcLevel"] = level,
                    ["parentId"] = parentId,
                    ["showNumber"] = Decimal(vo["showNumber"])
                });
                ids.Add(id);
            }

            return Ok("[" + string.Join(",", ids) + "]");
        }

        /// <summary>
        /// Deletes a tag (a category) the service has.
        /// </summary>
        private static BackEndResponse DeleteTag(GoodsData goods, BackEndRequest request)
        {
            var id = (long)Decimal(Data(request)["id"]);
            var tag = Category(goods, id);
            if (tag == null)
            {
                return Fail("标签不存在");
            }

            tag["deleted"] = true;
            return Ok();
        }

        /// <summary>
        /// Deletes the categories of ids; nothing is deleted when one of them is not held.
        /// </summary>
        private static BackEndResponse DeleteCategories(GoodsData goods, BackEndRequest request)
        {
            var categories = Ids(Data(request)["ids"]).Select(id => Category(goods, id)).ToList();
            if (categories.Count == 0 || categories.Contains(null))
            {
                return Fail("分类不存在");
            }

            categories.ForEach(c => c["deleted"] = true);
            return Ok();
        }

        /// <summary>
        /// Renames a category and sets its display number; the name may be used once under one parent.
        /// </summary>
        private static BackEndResponse UpdateCategory(GoodsData goods, BackEndRequest request)
        {
            var model = Data(request);
            var category = Category(goods, (long)Decimal(model["id"]));
            var name = (string)model["pcName"];
            if (category == null)
            {
                return Fail("分类不存在");
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                return Fail("分类名称不能为空");
            }

            if (goods.Categories.Any(c => c != category && (long)c["parentId"] == (long)category["parentId"] && (string)c["pcName"] == name && !IsDeleted(c)))
            {
                return Fail("分类名称已存在");
            }

            category["pcName"] = name;
            category["showNumber"] = Decimal(model["showNumber"]);
            return Ok();
        }

        /// <summary>
        /// Sets the display number and shown state (dataStatus 1 shown, 0 hidden) of each category of level.
        /// </summary>
        private static BackEndResponse SortCategories(GoodsData goods, BackEndRequest request)
        {
            var level = (Data(request)["level"] as JsonArray ?? new JsonArray()).ToList();
            if (level.Any(item => Category(goods, (long)Decimal(item["id"])) == null))
            {
                return Fail("分类不存在");
            }

            foreach (var item in level)
            {
                var category = Category(goods, (long)Decimal(item["id"]));
                category["showNumber"] = Decimal(item["showNumber"]);
                category["dataStatus"] = (int)Decimal(item["dataStatus"]);
            }

            return Ok();
        }

        private static JsonObject Category(GoodsData goods, long id)
        {
            return goods.Categories.FirstOrDefault(c => (long)c["id"] == id && !IsDeleted(c));
        }

        private static bool IsDeleted(JsonObject category)
        {
            return category["deleted"]?.GetValue<bool>() == true;
        }

        private static string Quantity(decimal quantity)
        {
            return quantity.ToString("0.###", CultureInfo.InvariantCulture);
        }

        private static IEnumerable<long> Ids(JsonNode ids)
        {
            return (ids as JsonArray ?? new JsonArray()).Select(i => (long)Decimal(i));
        }

        private static decimal Decimal(JsonNode node)
        {
            if (node == null)
            {
                return 0m;
            }

            if (node is JsonValue value && value.TryGetValue<string>(out var text))
            {
                return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out var parsed) ? parsed : 0m;
            }

            return node.GetValue<decimal>();
        }
    }
}
