// Stand-in for the SaaS back end's base device service (/open/base/device/...): the devices of the
// logged-in account's store (BackEndData.Devices), paged as asked. Requests are the program's
// signed envelopes ({"api_ver":..,"data":"<json>",..}) with the login token; the answer's data is
// the page as a JSON text.
using System;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class DeviceEndpoints
    {
        private static readonly JsonSerializerOptions TextOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Register(BackEndServer server)
        {
            server.Map("open/base/device/getDeviceList", r =>
            {
                var account = server.Data.AccountByToken(r.Header("Authorization"));
                return account == null
                    ? GoodsEndpoints.Fail("登录已失效", code: LoginEndpoints.CodeUnauthorized.ToString())
                    : DeviceList(server.Data, account, r);
            });
        }

        private static BackEndResponse DeviceList(BackEndData data, BackEndData.Account account, BackEndRequest request)
        {
            var text = (string)request.Json["data"];
            var model = string.IsNullOrEmpty(text) ? new JsonObject() : JsonNode.Parse(text).AsObject();
            var pageNum = Math.Max(1, int.TryParse((string)model["pageNum"], out var num) ? num : 1);
            var pageSize = Math.Max(1, int.TryParse((string)model["pageSize"], out var size) ? size : 10);
            var found = data.Devices.Where(d => (long)d["storeId"] == account.StoreId).ToList();
            var page = new JsonObject
            {
                ["records"] = new JsonArray(found.Skip((pageNum - 1) * pageSize).Take(pageSize).Select(d => d.DeepClone()).ToArray()),
                ["total"] = found.Count,
                ["size"] = pageSize,
                ["current"] = pageNum,
                ["pages"] = (found.Count + pageSize - 1) / pageSize
            };
            return GoodsEndpoints.Ok(page.ToJsonString(TextOptions));
        }
    }
}
