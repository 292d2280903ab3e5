/*
 * Maps the JSON reply envelope of a service to typed properties; Message keeps its generic
 * system-error default unless the reply JSON supplies a message.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Product.Service.Http
{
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
