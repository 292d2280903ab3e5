/*
 * Holds the shelf-life settings for one product spec, using a subset of the keys on
 * InvAuthorityInfoResultModel, without safety quantity, store or tenant.
 */
using Newtonsoft.Json;
using PropertyChanged;

namespace Product.Model.Response
{
    public class InvBatchAuthorityResp
    {
        [JsonProperty("customShelfLife", NullValueHandling = NullValueHandling.Ignore)]
        public string CustomShelfLife { get; set; }
        [JsonProperty("expireDays", NullValueHandling = NullValueHandling.Ignore)]
        public string ExpireDays { get; set; }
        [JsonProperty("expireType", NullValueHandling = NullValueHandling.Ignore)]
        public string ExpireType { get; set; }
        [JsonProperty("productionDate", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductionDate { get; set; }
        /// <summary>
        /// Non-nullable, so a missing or null productSpecId reads as 0, which cannot be told apart
        /// from a real 0 id.
        /// </summary>
        [JsonProperty("productSpecId", NullValueHandling = NullValueHandling.Ignore)]
        public long ProductSpecId { get; set; }
        [JsonProperty("shelfLifeWarning", NullValueHandling = NullValueHandling.Ignore)]
        public string ShelfLifeWarning { get; set; }
    }
}
