/*
 * Shape of a JSON reply from the goods service, bound by Newtonsoft.Json through the snake_case
 * names; Data stays a raw JToken so each caller converts it to its own type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiveDor.Cashier.Common.Http
{
    /// <summary>
    /// 商品服务接口返回，Data由子类按需转为具体对象
    /// </summary>
    public class ApiResponse
    {
        [JsonProperty("data")]
        public JToken Data { get; set; }

        [JsonProperty("key_sign")]
        public string KeySign { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; } = "系统异常";

        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("trace_no")]
        public string TraceNo { get; set; }
    }
}
