// Stand-in for the SaaS back end: an answer, in the envelope the program's HTTP layer parses
// ({"code":200,"msg":"...","data":...}; any other code is a refusal with its msg).
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public sealed class BackEndResponse
    {
        public const int CodeSuccess = 200;

        public HttpStatusCode Status { get; set; } = HttpStatusCode.OK;

        public string Body { get; set; }

        /// <summary>
        /// Headers sent besides Content-Length (a Content-Type here replaces the JSON one).
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> Headers { get; } =
            new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

        public static BackEndResponse Json(JsonNode body, HttpStatusCode status = HttpStatusCode.OK)
        {
            return new BackEndResponse { Status = status, Body = body?.ToJsonString() ?? "" };
        }

        /// <summary>
        /// Success with data; data may be a JsonNode, a string, a number, or any object
        /// (serialized with its property names as they are).
        /// </summary>
        public static BackEndResponse Ok(object data = null, string msg = "success")
        {
            var body = new JsonObject
            {
                ["code"] = CodeSuccess,
                ["msg"] = msg,
                ["data"] = ToNode(data)
            };
            return Json(body);
        }

        /// <summary>
        /// A refusal: a code other than 200 with its message (HTTP status 200, as the back end
        /// answers business errors).
        /// </summary>
        public static BackEndResponse Fail(int code, string msg)
        {
            return Json(new JsonObject { ["code"] = code, ["msg"] = msg });
        }

        /// <summary>
        /// One page of an incremental download: the rows and the paging totals.
        /// </summary>
        public static BackEndResponse Page(JsonArray rows, int pageNum, int pageSize, int total)
        {
            var pages = pageSize <= 0 ? 0 : (total + pageSize - 1) / pageSize;
            return Json(new JsonObject
            {
                ["code"] = CodeSuccess,
                ["msg"] = "success",
                ["data"] = rows,
                ["pageNum"] = pageNum,
                ["pageSize"] = pageSize,
                ["total"] = total,
                ["pages"] = pages
            });
        }

        public static JsonNode ToNode(object data)
        {
            switch (data)
            {
                case null:
                    return null;
                case JsonNode node:
                    return node.DeepClone();
                default:
                    return JsonSerializer.SerializeToNode(data, data.GetType());
            }
        }
    }
}
