/*
 * Wraps a price-change history query in an envelope with API version, signature, system, terminal,
 * trace and user fields, with the query itself under data. The snake_case names are fixed by the
 * attributes, so renaming the C# properties does not change the wire format.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Product.Model.Request
{
    public class ProductPriceChangeRequestModel
    {
        [JsonProperty("api_ver")]
        public string ApiVer { get; set; }

        /// <summary>
        /// Nested query; with no null handling set, a null value is sent as JSON null.
        /// </summary>
        [JsonProperty("data")]
        public OpenPriceChangeReq Data { get; set; }

        [JsonProperty("key_sign")]
        public string KeySign { get; set; }

        [JsonProperty("sign_type")]
        public long SignType { get; set; }

        [JsonProperty("sys_no")]
        public string SysNo { get; set; }

        [JsonProperty("terminal_no")]
        public string TerminalNo { get; set; }

        [JsonProperty("trace_no")]
        public string TraceNo { get; set; }

        [JsonProperty("user_id")]
        public long UserId { get; set; }
    }

    public class OpenPriceChangeReq
    {
        /// <summary>
        /// 操作人
        /// </summary>
        [JsonProperty("createUser")]
        public string CreateUser { get; set; }

        /// <summary>
        /// Start and end times are free-form strings; no format is checked here.
        /// </summary>
        [JsonProperty("endTime")]
        public string EndTime { get; set; }

        [JsonProperty("pageNum")]
        public int PageNum { get; set; }

        [JsonProperty("pageSize")]
        public int PageSize { get; set; }

        /// <summary>
        /// 调价状态(PENDING:待生效,EFFECTIVE:已生效,CANCELED:已取消)
        /// </summary>
        [JsonProperty("priceHistoryTypeEnum")]
        public string PriceHistoryTypeEnum { get; set; }

        [JsonProperty("productId")]
        public long ProductId { get; set; }

        [JsonProperty("startTime")]
        public string StartTime { get; set; }
    }
}
