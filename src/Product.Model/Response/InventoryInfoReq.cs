using Newtonsoft.Json;

namespace Product.Model.Response
{
    /// <summary>
    /// 库存信息
    /// </summary>
    public class InventoryInfoReq
    {
        /// <summary>
        /// 成本单价
        /// </summary>
        [JsonProperty("avgPurchasePrice", NullValueHandling = NullValueHandling.Ignore)]
        public string AvgPurchasePrice { get; set; }

        /// <summary>
        /// 库存数量
        /// </summary>
        [JsonProperty("invQuantity", NullValueHandling = NullValueHandling.Ignore)]
        public string InvQuantity { get; set; }

        /// <summary>
        /// 最近一次进价
        /// </summary>
        [JsonProperty("lastPurchasePrice", NullValueHandling = NullValueHandling.Ignore)]
        public string LastPurchasePrice { get; set; }

        /// <summary>
        /// 商品Id
        /// </summary>
        [JsonProperty("productId", NullValueHandling = NullValueHandling.Ignore)]
        public long ProductId { get; set; }

        /// <summary>
        /// 商品规格Id
        /// </summary>
        [JsonProperty("productSpecId", NullValueHandling = NullValueHandling.Ignore)]
        public long ProductSpecId { get; set; }

        /// <summary>
        /// 门店Id
        /// </summary>
        [JsonProperty("storeId", NullValueHandling = NullValueHandling.Ignore)]
        public long StoreId { get; set; }

        /// <summary>
        /// 租户Id
        /// </summary>
        [JsonProperty("tenantId", NullValueHandling = NullValueHandling.Ignore)]
        public long TenantId { get; set; }
    }
}
