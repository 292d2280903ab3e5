/*
 * Describes one entry of a document-operation list as read from JSON: a business type code, a
 * display name and an operate type, each left unset when the server sends null.
 */
using Newtonsoft.Json;

namespace Product.Model.Response
{
    /// <summary>
    /// OperateName is filled from the JSON key dictName rather than from operateName.
    /// </summary>
    public class InvOperateDictResultModel
    {
        /// <summary>
        /// 业务类型
        /// </summary>
        [JsonProperty("businessType", NullValueHandling = NullValueHandling.Ignore)]
        public long? BusinessType { get; set; }
        /// <summary>
        /// 单据操作类型
        /// </summary>
        [JsonProperty("dictName", NullValueHandling = NullValueHandling.Ignore)]
        public string OperateName { get; set; }

        [JsonProperty("operateType", NullValueHandling = NullValueHandling.Ignore)]
        public string OperateType { get; set; }
    }
}
