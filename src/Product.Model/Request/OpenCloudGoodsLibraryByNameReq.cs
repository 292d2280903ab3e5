using Newtonsoft.Json;

namespace Product.Model.Request
{
    /// <summary>
    /// OpenCloudGoodsLibraryByName
    /// </summary>
    public class OpenCloudGoodsLibraryByNameReq
    {
        /// <summary>
        /// 查询名称
        /// </summary>
        [JsonProperty("goodsName", NullValueHandling = NullValueHandling.Ignore)]
        public string GoodsName { get; set; }

        /// <summary>
        /// pageSize
        /// </summary>
        [JsonProperty("size", NullValueHandling = NullValueHandling.Ignore)]
        public long? Size { get; set; }

        /// <summary>
        /// pageNum
        /// </summary>
        [JsonProperty("startId", NullValueHandling = NullValueHandling.Ignore)]
        public long? StartId { get; set; }
    }
}
