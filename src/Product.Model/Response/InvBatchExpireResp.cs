/*
 * Holds expiry data for one batch of a product spec, read and written through the attribute keys.
 */
using Newtonsoft.Json;

namespace Product.Model.Response
{
    public class InvBatchExpireResp
    {
        [JsonProperty("expireDays", NullValueHandling = NullValueHandling.Ignore)]
        public string ExpireDays { get; set; }
        [JsonProperty("productExpireDays", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductExpireDays { get; set; }
        [JsonProperty("productionDate", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductionDate { get; set; }
        /// <summary>
        /// ProductSpecId is nullable, so an absent spec id stays null, whereas Id is not nullable
        /// and reads as 0 when absent.
        /// </summary>
        [JsonProperty("productSpecId", NullValueHandling = NullValueHandling.Ignore)]
        public long? ProductSpecId { get; set; }
        [JsonProperty("batchNo", NullValueHandling = NullValueHandling.Ignore)]
        public string BatchNo { get; set; }
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long Id { get; set; }
    }
}
