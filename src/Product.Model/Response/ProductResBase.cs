/*
 * Holds the status fields shared by the product responses that inherit it: a code, a success flag,
 * a message and a trace number, plus HTTP headers kept outside the JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Product.Model.Response
{
    /// <summary>
    /// HttpHeaders is marked JsonIgnore and starts as null, so only code that sets it directly
    /// fills it in.
    /// </summary>
    public class ProductResBase
    {
        /// <summary>
        /// httpheader
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, IEnumerable<string>> HttpHeaders { get; set; } = null;
        /// <summary>
        /// 返回码
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }
        /// <summary>
        /// 成功状态
        /// </summary>
        [JsonProperty("success")]
        public bool Success { get; set; }
        /// <summary>
        /// 信息
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }
        /// <summary>
        /// 唯一交易号
        /// </summary>
        [JsonProperty("trace_no")]
        public string trace_no { get; set; }
    }
}
