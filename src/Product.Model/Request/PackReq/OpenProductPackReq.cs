/*
 * JSON request naming a master product, its spec and a decimal quantity. All three fields are
 * value types, so each one is always serialized.
 */
using Newtonsoft.Json;

namespace Product.Model.Request.PackReq
{
    public class OpenProductPackReq
    {
        [JsonProperty("masterId")]
        public long MasterId { get; set; }
        [JsonProperty("masterSpecId")]
        public long MasterSpecId { get; set; }
        [JsonProperty("num")]
        public decimal Num { get; set; }
    }
}
