// Stand-in for the SaaS back end: its data file (backend-data.json, shipped beside the server):
// the server's two keys (login password and login-answer signing, Base64 PKCS#8), the merchant's
// stores and accounts, members, products (the goods service's products with their stock, and the
// rows of the product download with their weightWay: 1 weighed, 2 counted on a scale), the stock operation types, the merchant's stock settings and
// product permissions, the cloud goods library, and the rows of the other incremental downloads
// by path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class BackEndDataFile
    {
        public const string FileName = "backend-data.json";

        /// <summary>
        /// The date the download rows made from the file's products carry (their modifyDate).
        /// </summary>
        public const string ProductModifyDate = "2024-01-01 08:00:00";

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        /// <summary>
        /// The data file beside the server's assembly.
        /// </summary>
        public static string DefaultPath => Path.Combine(AppContext.BaseDirectory, FileName);

        public static BackEndData Load(string path = null)
        {
            var file = JsonNode.Parse(File.ReadAllText(path ?? DefaultPath)).AsObject();
            var data = new BackEndData((string)file["passwordPrivateKey"], (string)file["signPrivateKey"]);
            data.Stores.AddRange(file["stores"].Deserialize<List<BackEndData.Store>>(Options));
            data.Accounts.AddRange(file["accounts"].Deserialize<List<BackEndData.Account>>(Options));
            data.Members.AddRange(Objects(file["members"]));

            var tenantId = data.Stores.Select(s => s.TenantId).FirstOrDefault();
            foreach (var product in Objects(file["products"]))
            {
                var specId = (long)product["specId"];
                var productId = (long)product["productId"];
                var barCode = (string)product["barCode"];
                data.Goods.PutProduct(productId, specId, (string)product["pName"], barCode, (decimal)product["salePrice"],
                    (decimal?)product["vipPrice"] ?? 0, (decimal?)product["purPrice"] ?? 0, (decimal?)product["stock"] ?? 0)
                    ["weightWay"] = (int?)product["weightWay"] ?? 0;
                var row = DownloadEndpoints.ProductRow(data.Goods.Products.Last(), tenantId);
                row["modifyDate"] = ProductModifyDate;
                data.PutDownloadRow(DownloadEndpoints.ProductPath, row);
            }

            data.Goods.OperateDict.AddRange(Objects(file["operateDict"]));
            data.Goods.CloudLibrary.AddRange(Objects(file["cloudLibrary"]));
            foreach (var setting in (JsonObject)file["inventoryConfig"]?.DeepClone() ?? new JsonObject())
            {
                data.Goods.InventoryConfig[setting.Key] = setting.Value?.DeepClone();
            }

            foreach (var permission in (JsonObject)file["productPermission"]?.DeepClone() ?? new JsonObject())
            {
                data.Goods.ProductPermission[permission.Key] = permission.Value?.DeepClone();
            }

            foreach (var download in file["downloads"]?.AsObject() ?? new JsonObject())
            {
                foreach (var row in Objects(download.Value))
                {
                    data.PutDownloadRow(download.Key, row);
                }
            }

            return data;
        }

        private static IEnumerable<JsonObject> Objects(JsonNode array)
        {
            return (array as JsonArray ?? new JsonArray()).Select(n => (JsonObject)n.DeepClone());
        }
    }
}
