// Stand-in for the SaaS back end's incremental download service: each base-data path hands out,
// page by page, the rows it holds (BackEndData.Downloads) that were modified at or after the date
// the program asks from (its last sync point), oldest first.
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public static class DownloadEndpoints
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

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
            "product/incremental/download/list",
        };

        public static void Register(BackEndServer server)
        {
            foreach (var path in Paths)
            {
                server.Map(path, r => Download(server.Data, path, r));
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

            var rows = data.Downloads.TryGetValue(path, out var all) ? all : new System.Collections.Generic.List<JsonObject>();
            var changed = rows
                .Select(r => new { Row = r, Modified = ModifyDate(r) })
                .Where(r => r.Modified >= from)
                .OrderBy(r => r.Modified)
                .ThenBy(r => r.Row["id"]?.ToJsonString())
                .Select(r => r.Row)
                .ToList();
            var page = changed.Skip((pageNum - 1) * pageSize).Take(pageSize).Select(r => (JsonNode)r.DeepClone()).ToArray();
            return BackEndResponse.Page(new JsonArray(page), pageNum, pageSize, changed.Count);
        }

        private static DateTime ModifyDate(JsonObject row)
        {
            return DateTime.ParseExact((string)row["modifyDate"], DateFormat, CultureInfo.InvariantCulture);
        }
    }
}
