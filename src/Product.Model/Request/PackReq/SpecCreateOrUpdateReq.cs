/*
 * JSON request that pairs an optional relation Id with one master ProductBean and a list of slave
 * ProductBeans, each holding a product id and a spec id. All fields are nullable and are dropped
 * from serialized JSON when null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Product.Model.Request.PackReq
{
    public class SpecCreateOrUpdateReq
    {
        /// <summary>
        /// 规格关系ID
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
        /// <summary>
        /// 主商品
        /// </summary>
        [JsonProperty("masterProduct", NullValueHandling = NullValueHandling.Ignore)]
        public ProductBean MasterProduct { get; set; }
        /// <summary>
        /// 从商品集合
        /// </summary>
        [JsonProperty("slaveProduct", NullValueHandling = NullValueHandling.Ignore)]
        public List<ProductBean> SlaveProduct { get; set; }
    }
    /// <summary>
    /// Product and spec ids are nullable longs, so either may be absent from the JSON; each appears
    /// only when set.
    /// </summary>
    public class ProductBean
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        [JsonProperty("productId", NullValueHandling = NullValueHandling.Ignore)]
        public long? ProductId { get; set; }
        /// <summary>
        /// 规格ID
        /// </summary>
        [JsonProperty("specId", NullValueHandling = NullValueHandling.Ignore)]
        public long? SpecId { get; set; }
    }
}
