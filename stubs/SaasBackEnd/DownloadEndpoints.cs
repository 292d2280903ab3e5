// Stand-in for the SaaS back end's incremental download service: each base-data path hands out,
// page by page, the rows it holds (BackEndData.Downloads) that were modified at or after the date
// the program asks from (its last sync point), oldest first. And for the product files the back end
// keeps on its file store for the product module's download (under FileStorePath): each table's
// rows made from the goods service's products (BackEndData.Goods), versioned as they change. The
// product download's rows follow the goods service's products too, modified when they change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class DownloadEndpoints
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        public const string ProductPath = "product/incremental/download/list";

        /// <summary>
        /// The download paths of the program's base data (their DownloadDataMeta ApiPath).
        /// </summary>
        public static readonly string[] Paths =
        {
            "promotion/incremental/download/ordeLlist",
            "marketingActivity/incremental/downloadActivity",
            "memberlevel/incremental/download/list",
            "supplier/incremental/download/list",
            "user/incremental/download/list",
            "user/role/incremental/download",
            "store/incremental/download/list",
            "pay/master/incremental/download/listpaymaster",
            "warehouse/incremental/download/list",
            "memberpointrule/incremental/download/list",
            "system/setting/incremental/upload/list",
            "system/viceScreen/incremental/uploadAdInfo",
            "product-code/incremental/download/list",
            ProductPath,
        };

        /// <summary>
        /// The file store's path on the server (the program's Goods_OSS_Address is
        /// BaseAddress + FileStorePath + "/").
        /// </summary>
        public const string FileStorePath = "oss";

        /// <summary>
        /// The product files the back end writes for a store, by module name (the file's name
        /// without ".csv"): each table's rows (their CSV columns) made from the goods service's
        /// products.
        /// </summary>
        private static readonly Dictionary<string, Func<JsonObject, BackEndData.Store, JsonObject>> ProductTables =
            new Dictionary<string, Func<JsonObject, BackEndData.Store, JsonObject>>(StringComparer.OrdinalIgnoreCase)
            {
                ["Product"] = (p, store) => new JsonObject
                {
                    ["id"] = (long)p["productId"],
                    ["tenantId"] = store.TenantId,
                    ["storeId"] = store.StoreId,
                    ["pName"] = (string)p["pName"],
                    ["barCode"] = (string)p["barCodes"].AsArray().FirstOrDefault(),
                    ["categoryId"] = (long?)p["categoryId"] ?? 0,
                    ["unitId"] = ((long?)p["unitId"] ?? 0).ToString(CultureInfo.InvariantCulture),
                    ["weightWay"] = (int?)p["weightWay"] ?? 0,
                    ["pStatus"] = (bool)p["deleted"] ? Deleted : (int)p["spStatus"]
                },
                ["ProductSpec"] = (p, store) => new JsonObject
                {
                    ["id"] = (long)p["specId"],
                    ["tenantId"] = store.TenantId,
                    ["productId"] = (long)p["productId"],
                    ["psStatus"] = (bool)p["deleted"] ? Deleted : 1
                },
                ["StoreProduct"] = (p, store) => new JsonObject
                {
                    ["id"] = (long)p["specId"],
                    ["tenantId"] = store.TenantId,
                    ["storeId"] = store.StoreId,
                    ["productId"] = (long)p["productId"],
                    ["specId"] = (long)p["specId"],
                    ["salePrice"] = (decimal)p["salePrice"],
                    ["vipPrice"] = (decimal)p["vipPrice"],
                    ["purPrice"] = (decimal)p["purPrice"],
                    ["spStatus"] = (bool)p["deleted"] ? Deleted : (int)p["spStatus"]
                }
            };

        /// <summary>
        /// The status of a deleted product's rows.
        /// </summary>
        private const int Deleted = 99;

        public static void Register(BackEndServer server)
        {
            foreach (var path in Paths)
            {
                server.Map(path, r => Download(server.Data, path, r));
            }

            server.Map(FileStorePath + "/*", r => ProductFile(server.Data, r));
        }

        /// <summary>
        /// A product file of a store, {md5_16(tenantId)}/{md5_16(storeId)}/product/{module}.csv
        /// with every row of the table, or {module}_incrData.csv with the rows changed after the
        /// table was first published; the headers x-oss-meta-min-version and x-oss-meta-latest-version
        /// name the versions the file covers (HEAD answers them without the file). A module or
        /// store the back end has no rows for is not on the store (404).
        /// </summary>
        private static BackEndResponse ProductFile(BackEndData data, BackEndRequest request)
        {
            const string incrementSuffix = "_incrData.csv";
            var parts = request.Path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            var store = parts.Length == 5 && parts[3] == "product"
                ? data.Stores.FirstOrDefault(s => Md5_16(s.TenantId.ToString(CultureInfo.InvariantCulture)) == parts[1]
                    && Md5_16(s.StoreId.ToString(CultureInfo.InvariantCulture)) == parts[2])
                : null;
            var fileName = parts.LastOrDefault() ?? "";
            var incremental = fileName.EndsWith(incrementSuffix, StringComparison.OrdinalIgnoreCase);
            var module = incremental ? fileName.Substring(0, fileName.Length - incrementSuffix.Length)
                : fileName.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) ? fileName.Substring(0, fileName.Length - 4) : "";
            if (store == null || !ProductTables.TryGetValue(module, out var toRow))
            {
                return new BackEndResponse { Status = HttpStatusCode.NotFound };
            }

            var rows = data.Goods.Publish(module, data.Goods.Products.Select(p => toRow(p, store)).ToList());
            if (rows.Count == 0)
            {
                return new BackEndResponse { Status = HttpStatusCode.NotFound };
            }

            var minVersion = data.Goods.FirstVersion(module);
            var latestVersion = rows.Max(r => (long)r["version"]);
            var file = incremental ? rows.Where(r => (long)r["version"] > minVersion).ToList() : rows;
            var response = new BackEndResponse { Body = request.Method == "HEAD" ? "" : Csv(file) };
            response.Headers["Content-Type"] = "text/csv; charset=utf-8";
            response.Headers["x-oss-meta-min-version"] = minVersion.ToString(CultureInfo.InvariantCulture);
            response.Headers["x-oss-meta-latest-version"] = latestVersion.ToString(CultureInfo.InvariantCulture);
            return response;
        }

        /// <summary>
        /// Rows as CSV: a header of the rows' column names, then one line a row.
        /// </summary>
        private static string Csv(List<JsonObject> rows)
        {
            var columns = rows.SelectMany(r => r.Select(c => c.Key)).Distinct().ToList();
            var text = new StringBuilder();
            text.Append(string.Join(",", columns)).Append("\r\n");
            foreach (var row in rows)
            {
                text.Append(string.Join(",", columns.Select(c => CsvValue(row[c])))).Append("\r\n");
            }

            return text.ToString();
        }

        private static string CsvValue(JsonNode value)
        {
            var text = value == null ? "" : value is JsonValue v && v.TryGetValue<string>(out var s) ? s : value.ToJsonString();
            return text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// The first 16 of the 32 lowercase hex digits of the text's MD5 (UTF-8), as the file
        /// store's folders are named.
        /// </summary>
        private static string Md5_16(string text)
        {
            var hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
            return string.Concat(hash.Select(b => b.ToString("x2"))).Substring(0, 16);
        }

        /// <summary>
        /// A product of the goods service as a row of the product download (without its modifyDate).
        /// </summary>
        public static JsonObject ProductRow(JsonObject product, long tenantId)
        {
            return new JsonObject
            {
                ["id"] = (long)product["specId"],
                ["tenantId"] = tenantId,
                ["productId"] = (long)product["productId"],
                ["pname"] = (string)product["pName"],
                ["barCode"] = (string)product["barCodes"].AsArray().FirstOrDefault(),
                ["salePrice"] = (decimal)product["salePrice"],
                ["vipPrice"] = (decimal)product["vipPrice"],
                ["purPrice"] = (decimal)product["purPrice"],
                ["weightWay"] = (int?)product["weightWay"] ?? 0,
                ["spStatus"] = (bool)product["deleted"] ? Deleted : (int)product["spStatus"]
            };
        }

        /// <summary>
        /// A product the goods service added or changed since its download row was put gets a new
        /// row, modified now.
        /// </summary>
        private static void RefreshProductRows(BackEndData data)
        {
            var tenantId = data.Stores.Select(s => s.TenantId).FirstOrDefault();
            var rows = data.Downloads.TryGetValue(ProductPath, out var all) ? all : new List<JsonObject>();
            foreach (var product in data.Goods.Products)
            {
                var row = ProductRow(product, tenantId);
                var put = rows.FirstOrDefault(r => r["id"]?.ToJsonString() == row["id"].ToJsonString());
                if (put == null || row.Any(c => !JsonNode.DeepEquals(c.Value, put[c.Key])))
                {
                    row["modifyDate"] = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
                    data.PutDownloadRow(ProductPath, row);
                }
            }
        }

        private static BackEndResponse Download(BackEndData data, string path, BackEndRequest request)
        {
            if (data.AccountByToken(request.Header("Authorization")) == null)
            {
                return BackEndResponse.Fail(LoginEndpoints.CodeUnauthorized, "登录已失效");
            }

            var pageNum = int.TryParse(request.Param("pageNum"), out var n) && n > 0 ? n : 1;
            var pageSize = int.TryParse(request.Param("pageSize"), out var s) && s > 0 ? s : 2000;
            var from = DateTime.TryParseExact(request.Param("date"), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
                ? d
                : DateTime.MinValue;

            if (path == ProductPath)
            {
                RefreshProductRows(data);
            }

            var rows = data.Downloads.TryGetValue(path, out var all) ? all : new System.Collections.Generic.List<JsonObject>();
            var changed = rows
                .Select(r => new { Row = r, Modified = ModifyDate(r) })
                .Where(r => r.Modified >= from)
                .OrderBy(r => r.Modified)
                .ThenBy(r => r.Row["id"]?.ToJsonString())
                .Select(r => r.Row)
                .ToList();
            var page = changed.Skip((pageNum - 1) * pageSize).Take(pageSize).Select(r => r.DeepClone()).ToArray();
            return BackEndResponse.Page(new JsonArray(page), pageNum, pageSize, changed.Count);
        }

        private static DateTime ModifyDate(JsonObject row)
        {
            return DateTime.ParseExact((string)row["modifyDate"], DateFormat, CultureInfo.InvariantCulture);
        }
    }
}
