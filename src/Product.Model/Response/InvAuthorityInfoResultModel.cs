/*
 * Holds per-product stock warning settings for a store and tenant, read from JSON by the keys in
 * the attributes.
 */
using Newtonsoft.Json;
using PropertyChanged;
using System.ComponentModel;

namespace Product.Model.Response
{
    public class InvAuthorityInfoResultModel:INotifyPropertyChanged
    {
        [JsonProperty("customSafetyQuantity", NullValueHandling = NullValueHandling.Ignore)]
        public string CustomSafetyQuantity { get; set; }
        [JsonProperty("customShelfLife", NullValueHandling = NullValueHandling.Ignore)]
        public string CustomShelfLife { get; set; }
        [JsonProperty("expireDays", NullValueHandling = NullValueHandling.Ignore)]
        public string ExpireDays { get; set; }
        [JsonProperty("expireType", NullValueHandling = NullValueHandling.Ignore)]
        public string ExpireType { get; set; }
        [JsonProperty("inventoryWarning", NullValueHandling = NullValueHandling.Ignore)]
        public string InventoryWarning { get; set; }
        /// <summary>
        /// The ids and SafetyQuantity are value types, so with NullValueHandling.Ignore a null or
        /// absent value leaves them at 0 instead of failing, while the string settings stay null.
        /// </summary>
        [JsonProperty("productSpecId", NullValueHandling = NullValueHandling.Ignore)]
        public long ProductSpecId { get; set; }
        [JsonProperty("productionDate", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductionDate { get; set; }
        [JsonProperty("safetyQuantity", NullValueHandling = NullValueHandling.Ignore)]
        public double SafetyQuantity { get; set; }
        [JsonProperty("shelfLifeWarning", NullValueHandling = NullValueHandling.Ignore)]
        public string ShelfLifeWarning { get; set; }
        [JsonProperty("storeId", NullValueHandling = NullValueHandling.Ignore)]
        public long StoreId { get; set; }
        [JsonProperty("tenantId", NullValueHandling = NullValueHandling.Ignore)]
        public long TenantId { get; set; }

        /// <summary>
        /// Nothing here raises this event, so notification depends on the PropertyChanged weaver
        /// imported above. When that weaver runs at build time, it adds raise calls to the
        /// auto-property setters of classes that implement INotifyPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
