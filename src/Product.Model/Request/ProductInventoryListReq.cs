/*
 * Paging and filter request for the product inventory list, combining a lastId cursor with page
 * number and size.
 */
using Newtonsoft.Json;

namespace Product.Model.Request
{
    /// <summary>
    /// Type is a plain int, so despite its Ignore setting it is always sent; an unset value of 0
    /// selects the full list.
    /// </summary>
    public class ProductInventoryListReq
    {
        /// <summary>
        /// 最后一条数据ID
        /// </summary>
        [JsonProperty("lastId", NullValueHandling = NullValueHandling.Ignore)]
        public long? LastId { get; set; }

        [JsonProperty("pageNum")]
        public long PageNum { get; set; }

        [JsonProperty("pageSize")]
        public long PageSize { get; set; }

        /// <summary>
        /// 类型0全部 1低库存 2质保期提醒 3 0库存 4负库存 5有效期提醒
        /// </summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public int Type { get; set; }
    }
}
