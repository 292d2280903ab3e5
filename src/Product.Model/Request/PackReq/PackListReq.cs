using Newtonsoft.Json;

namespace Product.Model.Request.PackReq
{
    /// <summary>
    /// Payload for a pack or unpack record. All fields are nullable and omitted from the JSON when
    /// null. Total is sent as a string, not a number.
    /// </summary>
    public class AddProductPackReq
    {
        /// <summary>
        /// 商品包装关系表/拆包记录表ID
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }
        /// <summary>
        /// 非必填
        /// 从商品包装关系表获取
        /// 主商品ID
        /// </summary>
        [JsonProperty("masterProductId", NullValueHandling = NullValueHandling.Ignore)]
        public long? MasterProductId { get; set; }
        /// <summary>
        /// 非必填
        /// 从商品包装关系表获取
        /// 主商品名称
        /// </summary>
        [JsonProperty("masterProductName", NullValueHandling = NullValueHandling.Ignore)]
        public string MasterProductName { get; set; }
        /// <summary>
        /// 主商品规格ID
        /// </summary>
        [JsonProperty("masterProductSpecId", NullValueHandling = NullValueHandling.Ignore)]
        public long? MasterProductSpecId { get; set; }
        /// <summary>
        /// 非必填
        /// 从商品包装关系表获取
        /// 子商品ID
        /// </summary>
        [JsonProperty("productId", NullValueHandling = NullValueHandling.Ignore)]
        public long? ProductId { get; set; }
        /// <summary>
        /// 非必填
        /// 从商品包装关系表获取
        /// 子商品名称
        /// </summary>
        [JsonProperty("productName", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductName { get; set; }
        /// <summary>
        /// 子商品规格ID
        /// 非必填
        /// 从商品包装关系表获取
        /// </summary>
        [JsonProperty("productSpecId", NullValueHandling = NullValueHandling.Ignore)]
        public long? ProductSpecId { get; set; }
        /// <summary>
        /// 门店ID
        /// </summary>
        [JsonProperty("storeId", NullValueHandling = NullValueHandling.Ignore)]
        public long? StoreId { get; set; }
        /// <summary>
        /// （拆）包商品数量
        /// </summary>
        [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
        public string Total { get; set; }
    }
    /// <summary>
    /// Envelope that wraps an AddProductPackReq. api_ver, key_sign, sign_type, trace_no and user_id
    /// are always written, even when null or zero. The other fields are dropped from the JSON when
    /// null.
    /// </summary>
    public class Request
    {
        /// <summary>
        /// 版本
        /// </summary>
        [JsonProperty("api_ver")]
        public string ApiVer { get; set; }
        /// <summary>
        /// 请求数据
        /// </summary>
        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        public AddProductPackReq Data { get; set; }
        /// <summary>
        /// 请求校验
        /// </summary>
        [JsonProperty("key_sign")]
        public string KeySign { get; set; }
        /// <summary>
        /// 门店号
        /// </summary>
        [JsonProperty("pos_no", NullValueHandling = NullValueHandling.Ignore)]
        public string PosNo { get; set; }
        /// <summary>
        /// 签名方式 0 API-Key 1 RSA
        /// </summary>
        [JsonProperty("sign_type")]
        public long SignType { get; set; }
        /// <summary>
        /// 系统
        /// </summary>
        [JsonProperty("sys_no", NullValueHandling = NullValueHandling.Ignore)]
        public string SysNo { get; set; }
        /// <summary>
        /// 终端号
        /// </summary>
        [JsonProperty("terminal_no", NullValueHandling = NullValueHandling.Ignore)]
        public string TerminalNo { get; set; }
        /// <summary>
        /// 唯一请求ID
        /// </summary>
        [JsonProperty("trace_no")]
        public string TraceNo { get; set; }
        /// <summary>
        /// 用户ID
        /// 暂填1
        /// </summary>
        [JsonProperty("user_id")]
        public long UserId { get; set; }
    }
}
