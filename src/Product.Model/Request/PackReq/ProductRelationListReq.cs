using Newtonsoft.Json;

namespace Product.Model.Request.PackReq
{
    /// <summary>
    /// Paged query for product relations. PageNum and PageSize are always sent, even when zero. The
    /// other filters are omitted when null.
    /// </summary>
    public class ProductRelationListReq
    {
        /// <summary>
        /// 商品关系ID
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
        /// <summary>
        /// 请求页码
        /// </summary>
        [JsonProperty("pageNum")]
        public long PageNum { get; set; }
        /// <summary>
        /// 每页数量
        /// </summary>
        [JsonProperty("pageSize")]
        public long PageSize { get; set; }
        /// <summary>
        /// 搜索值
        /// 商品名称、规格名称、商品编码
        /// </summary>
        [JsonProperty("searchValue", NullValueHandling = NullValueHandling.Ignore)]
        public string SearchValue { get; set; }
        /// <summary>
        /// 关系类型 
        /// contract 套盘 pack 包装
        /// </summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public long? Type { get; set; }
    }
}
