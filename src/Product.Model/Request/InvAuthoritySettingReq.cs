/*
 * Request body for saving per-spec inventory settings such as safety stock, shelf life and expiry
 * and stock warnings. Every value except ProductSpecId is a string, so numbers and dates travel as
 * text and the receiver must parse them. String members left null are dropped from the serialized
 * JSON.
 */
using Newtonsoft.Json;

namespace Product.Model.Request
{
    /// <summary>
    /// ProductSpecId is the class's only value-type member, so its Ignore null handling never
    /// applies: an unset id is sent as 0 rather than omitted, and callers must set it to target a
    /// spec.
    /// </summary>
    public class InvAuthoritySettingReq
    {
        /// <summary>
        /// 安全库存
        /// </summary>
        [JsonProperty("customSafetyQuantity", NullValueHandling = NullValueHandling.Ignore)]
        public string CustomSafetyQuantity { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        [JsonProperty("customShelfLife", NullValueHandling = NullValueHandling.Ignore)]
        public string CustomShelfLife { get; set; }

        /// <summary>
        /// 过期预警
        /// </summary>
        [JsonProperty("expireDays", NullValueHandling = NullValueHandling.Ignore)]
        public string ExpireDays { get; set; }

        /// <summary>
        /// 预警类型 0-按天，1-按月
        /// </summary>
        [JsonProperty("expireType", NullValueHandling = NullValueHandling.Ignore)]
        public string ExpireType { get; set; }

        /// <summary>
        /// 库存预警
        /// </summary>
        [JsonProperty("inventoryWarning", NullValueHandling = NullValueHandling.Ignore)]
        public string InventoryWarning { get; set; }

        /// <summary>
        /// 商品规格ID
        /// </summary>
        [JsonProperty("productSpecId", NullValueHandling = NullValueHandling.Ignore)]
        public long ProductSpecId { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        [JsonProperty("productionDate", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductionDate { get; set; }

        /// <summary>
        /// 保质期预警
        /// </summary>
        [JsonProperty("shelfLifeWarning", NullValueHandling = NullValueHandling.Ignore)]
        public string ShelfLifeWarning { get; set; }
    }
}
