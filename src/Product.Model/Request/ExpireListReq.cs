using Newtonsoft.Json;

namespace Product.Model.Request
{
    /// <summary>
    /// 库存预警列表请求模型
    /// </summary>
    public class ExpireListReq
    {
        /// <summary>
        /// 输入名称商品码
        /// </summary>
        [JsonProperty("input", NullValueHandling = NullValueHandling.Ignore)]
        public string Input { get; set; }

        /// <summary>
        /// 最后一个ID
        /// </summary>
        [JsonProperty("lastId", NullValueHandling = NullValueHandling.Ignore)]
        public string LastId { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        [JsonProperty("pageNum", NullValueHandling = NullValueHandling.Ignore)]
        public int PageNum { get; set; }

        /// <summary>
        /// 页大小
        /// </summary>
        [JsonProperty("pageSize", NullValueHandling = NullValueHandling.Ignore)]
        public int PageSize { get; set; }

        /// <summary>
        /// 状态- 0、已失效，1、即将失效30天，2、失效7天，3、失效15天，4、失效30天
        /// </summary>
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public string Status { get; set; }
    }
}
