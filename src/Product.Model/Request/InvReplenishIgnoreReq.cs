/*
 * Names the product and spec for a replenishment-ignore request.
 */
using Newtonsoft.Json;

namespace Product.Model.Request
{
    /// <summary>
    /// Both ids are nullable longs; whichever is null is omitted from the JSON rather than sent as
    /// 0.
    /// </summary>
    public class InvReplenishIgnoreReq
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        [JsonProperty("productId", NullValueHandling = NullValueHandling.Ignore)]
        public long? ProductId { get; set; }

        /// <summary>
        /// 商品规格ID
        /// </summary>
        [JsonProperty("productSpecId", NullValueHandling = NullValueHandling.Ignore)]
        public long? ProductSpecId { get; set; }
    }
}
