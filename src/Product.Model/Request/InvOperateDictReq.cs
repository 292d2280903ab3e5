/*
 * Holds optional filters for an inventory operation dictionary lookup.
 */
using Newtonsoft.Json;

namespace Product.Model.Request
{
    /// <summary>
    /// Each property is a nullable int, so any filter the caller leaves unset is left out of the
    /// serialized JSON entirely instead of being sent as 0.
    /// </summary>
    public class InvOperateDictReq
    {
        /// <summary>
        /// 业务类型
        /// </summary>
        [JsonProperty("businessType", NullValueHandling = NullValueHandling.Ignore)]
        public int? BusinessType { get; set; }

        /// <summary>
        /// 库存标志：增加/扣除（1/-1）
        /// </summary>
        [JsonProperty("invFlag", NullValueHandling = NullValueHandling.Ignore)]
        public int? InvFlag { get; set; }

        /// <summary>
        /// 经营类型
        /// </summary>
        [JsonProperty("businessMode", NullValueHandling =NullValueHandling.Ignore)]
        public int? BusinessMode { get; set; }
    }
}
