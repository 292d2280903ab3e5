/*
 * Paging input for the replenishment list; both values have no null handling and are always
 * serialized, 0 included.
 */
using Newtonsoft.Json;

namespace Product.Model.Request
{
    public class InvReplenishListReq
    {
        /// <summary>
        /// 页码
        /// </summary>
        [JsonProperty("pageNum")]
        public long PageNum { get; set; }

        /// <summary>
        /// 页大小
        /// </summary>
        [JsonProperty("pageSize")]
        public long PageSize { get; set; }
    }
}
