// Stand-in for the SaaS back end's product helpers (goods service): the cloud goods library looked
// up by barcode or by name (GoodsData.CloudLibrary), and new barcodes for the merchant's products,
// the first free one of the kind asked for (EAN-13 with prefix 20 for goods sold by the piece, a
// five-digit code for weighed goods).
using System;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class ProductLibraryEndpoints
    {
        public const string NotInLibrary = "云商品库无此商品";

        private static readonly JsonSerializerOptions TextOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Register(BackEndServer server)
        {
            var goods = server.Data.Goods;
            Map(server, "open/cloud/product/queryCloudGoodsLibrary", model =>
            {
                var found = goods.CloudLibrary.FirstOrDefault(g => (string)g["barcode"] == (string)model["barCode"]);
                return found == null ? GoodsEndpoints.Fail(NotInLibrary) : GoodsEndpoints.Ok(found.ToJsonString(TextOptions));
            });
            Map(server, "open/cloud/product/queryCloudProductByName", model =>
            {
                var name = (string)model["goodsName"] ?? "";
                var startId = model["startId"] == null ? 0 : model["startId"].GetValue<long>();
                var size = model["size"] == null ? 20 : model["size"].GetValue<long>();
                var matches = goods.CloudLibrary.Where(g => ((string)g["name"]).Contains(name) && (long)g["id"] > startId)
                    .OrderBy(g => (long)g["id"]).ToList();
                var page = matches.Take((int)size).Select(g => (JsonNode)new JsonObject
                {
                    ["startId"] = g["id"].DeepClone(),
                    ["barcode"] = (string)g["barcode"],
                    ["name"] = (string)g["name"],
                    ["price"] = g["price"]?.DeepClone(),
                    ["spec"] = (string)g["spec"],
                    ["unitName"] = (string)g["unit"],
                    ["made_in"] = (string)g["madeIn"],
                    ["category"] = (string)g["category"],
                    ["brandName"] = (string)g["brandName"]
                }).ToArray();
                return GoodsEndpoints.Ok(new JsonObject
                {
                    ["isLastPage"] = matches.Count <= size ? 1 : 0,
                    ["slideList"] = new JsonArray(page)
                }.ToJsonString(TextOptions));
            });
            Map(server, "open/product/code/generate", model =>
            {
                var weighed = (string)model["productTypeEnum"] == "UNCOMMON";
                for (var n = 1; n < 100000; n++)
                {
                    var code = weighed ? n.ToString("D5", CultureInfo.InvariantCulture) : Ean13("20" + n.ToString("D10", CultureInfo.InvariantCulture));
                    if (goods.ProductByBarCode(code) == null)
                    {
                        return GoodsEndpoints.Ok(new JsonObject { ["barCode"] = code });
                    }
                }

                return GoodsEndpoints.Fail("条码已用完");
            });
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
        /// Twelve digits with their EAN-13 check digit.
        /// </summary>
        private static string Ean13(string twelve)
        {
            var sum = twelve.Select((c, i) => (c - '0') * (i % 2 == 0 ? 1 : 3)).Sum();
            return twelve + ((10 - sum % 10) % 10).ToString(CultureInfo.InvariantCulture);
        }
    }
}
