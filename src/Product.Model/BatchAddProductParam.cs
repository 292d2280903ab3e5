/*
 * Request envelope for a batch product add, mapped to snake_case JSON keys by the JsonProperty
 * attributes. The payload travels as the string Data, while SignType and UserId are numeric.
 */
using Newtonsoft.Json;

namespace Product.Model
{
    public class BatchAddProductParam
    {
        [JsonProperty("api_ver")]
        public string ApiVer { get; set; }

        [JsonProperty("data")]
        public string Data { get; set; }

        [JsonProperty("key_sign")]
        public string KeySign { get; set; }

        [JsonProperty("sign_type")]
        public long SignType { get; set; }

        [JsonProperty("sys_no")]
        public string SysNo { get; set; }

        [JsonProperty("terminal_no")]
        public string TerminalNo { get; set; }

        [JsonProperty("trace_no")]
        public string TraceNo { get; set; }

        [JsonProperty("user_id")]
        public long UserId { get; set; }
    }
}
