/*
 * Holds two small stock models. InOutStockTotalInfo summarizes an in/out stock document by
 * category count, quantity and price, tagged with its business type. InventoryConfig maps the
 * inventory settings JSON, including warning, negative-stock, safety quantity, pricing mode,
 * warning-days and temporary goods rate fields, onto properties through explicit camelCase names.
 */
using Newtonsoft.Json;
using Product.Infrastructure.Enums;

namespace Product.Model.Stock
{
    public class InOutStockTotalInfo
    {
        /// <summary>
        /// Id and businessTypeEnum are public fields rather than properties.
        /// </summary>
        public string Id;
        public BusinessTypeEnum businessTypeEnum;

        public InOutStockTotalInfo()
        {
        }

        /// <summary>
        /// The totals default to "0", so a newly constructed summary shows zeros before any data is
        /// filled in.
        /// </summary>
        public string ProductCategoryNum { get; set; } = "0";
        public string Total { get; set; } = "0";
        public string TotalPrice { get; set; } = "0";
    }

    public class InventoryConfig
    {
        /// <summary>
        /// Each JsonProperty name binds its camelCase JSON key to the PascalCase property.
        /// </summary>
        [JsonProperty("inventoryWarning")]
        public int InventoryWarning { get; set; }

        [JsonProperty("negative")]
        public int Negative { get; set; }

        [JsonProperty("safetyQuantity")]
        public decimal SafetyQuantity { get; set; }

        [JsonProperty("salePriceMode")]
        public int SalePriceMode { get; set; }

        [JsonProperty("warningDaysType")]
        public int WarningDaysType { get; set; }

        [JsonProperty("temporaryGoodsProfitRate")]
        public string TemporaryGoodsProfitRate { get; set; }
    }
}
