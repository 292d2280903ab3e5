/*
 * Describes the reply to a product-delete request: a type code, a message, and lists of blocking
 * inventory rows and product names.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Product.Model.Response
{
    /// <summary>
    /// Type is a non-nullable int, so a null or missing type reads as 0, the pending-deletion value
    /// named in its summary.
    /// </summary>
    public class ProductDeleteResultModel
    {
        /// <summary>
        /// 0=待删除 以下=已删除
        /// </summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public int Type { get; set; }

        [JsonProperty("msg", NullValueHandling = NullValueHandling.Ignore)]
        public string Msg { get; set; }

        [JsonProperty("inventoryVoList", NullValueHandling = NullValueHandling.Ignore)]
        public List<InventoryVo> InventoryVoList { get; set; }

        [JsonProperty("productNameList", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> ProductNameList { get; set; }
    }

    /// <summary>
    /// Its public members carry no JsonProperty attributes, so Json.NET matches incoming keys to
    /// their names without regard to case. storeId arrives here as a string.
    /// </summary>
    public class InventoryVo
    {
        private long productId { get; set; }
        public string productName { get; set; }
        public string storeId { get; set; }
        public string storeName { get; set; }
        public decimal InvQuantity { get; set; }
    }
}
