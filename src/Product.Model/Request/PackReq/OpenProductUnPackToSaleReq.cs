/*
 * JSON request for selling slave items out of a pack, giving the slave product, its spec and the
 * count needed, all as strings. Each field is dropped from serialized output when null, so an
 * unset field is absent from the JSON rather than sent as null.
 */
using Newtonsoft.Json;

namespace Product.Model.Request.PackReq
{
    public class OpenProductUnPackToSaleReq
    {
        /// <summary>
        /// 需要销售的子商品数量
        /// </summary>
        [JsonProperty("needNum", NullValueHandling = NullValueHandling.Ignore)]
        public string NeedNum { get; set; }
        /// <summary>
        /// 子商品ID
        /// </summary>
        [JsonProperty("slaveProductId", NullValueHandling = NullValueHandling.Ignore)]
        public string SlaveProductId { get; set; }
        /// <summary>
        /// 子商品规格ID
        /// </summary>
        [JsonProperty("slaveProductSpecId", NullValueHandling = NullValueHandling.Ignore)]
        public string SlaveProductSpecId { get; set; }
    }
}
