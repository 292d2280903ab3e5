using Newtonsoft.Json;

namespace Product.Model.Request
{
    /// <summary>
    /// 报损列表
    /// </summary>
    public class InvWasteListReq
    {
        /// <summary>
        /// 结束时间
        /// </summary>
        [JsonProperty("endTime", NullValueHandling = NullValueHandling.Ignore)]
        public string EndTime { get; set; }

        /// <summary>
        /// 最后一个ID
        /// </summary>
        [JsonProperty("lastId", NullValueHandling = NullValueHandling.Ignore)]
        public string LastId { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        [JsonProperty("pageNum")]
        public int PageNum { get; set; }

        /// <summary>
        /// 页大小
        /// </summary>
        [JsonProperty("pageSize")]
        public int PageSize { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        [JsonProperty("startTime", NullValueHandling = NullValueHandling.Ignore)]
        public string StartTime { get; set; }

        /// <summary>
        /// 报损单号
        /// </summary>
        [JsonProperty("wasteNo", NullValueHandling = NullValueHandling.Ignore)]
        public string WasteNo { get; set; }

        /// <summary>
        /// 报损原因
        /// </summary>
        [JsonProperty("wasteType", NullValueHandling = NullValueHandling.Ignore)]
        public string WasteType { get; set; }
    }
}
