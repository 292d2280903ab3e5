/*
 * Describes one stock check record: header fields such as the check number, creating user, time
 * and reason, plus a list of per-product check lines. All values bind through the JSON keys in the
 * attributes. Because of NullValueHandling.Ignore, null members are omitted on output and skipped
 * on input.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Product.Model.Response
{
    public class InvCheckDetailListResultModel : ProductResBase
    {
        /// <summary>
        /// Null when the payload has no checkList key, so callers iterating it must handle null,
        /// not only an empty list.
        /// </summary>
        [JsonProperty("checkList", NullValueHandling = NullValueHandling.Ignore)]
        public List<InvCheckListVo> CheckList { get; set; }
        [JsonProperty("checkNo", NullValueHandling = NullValueHandling.Ignore)]
        public string CheckNo { get; set; }
        [JsonProperty("checkTypeConvert", NullValueHandling = NullValueHandling.Ignore)]
        public string CheckTypeConvert { get; set; }
        [JsonProperty("createUser", NullValueHandling = NullValueHandling.Ignore)]
        public string CreateUser { get; set; }
        /// <summary>
        /// Nullable, so a record whose id is absent stays null rather than 0.
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
        [JsonProperty("operateTime", NullValueHandling = NullValueHandling.Ignore)]
        public string OperateTime { get; set; }
        [JsonProperty("reason", NullValueHandling = NullValueHandling.Ignore)]
        public string Reason { get; set; }
        /// <summary>
        /// Total and TotalPrice are strings, so they are shown as received and must be parsed
        /// before any sum or comparison.
        /// </summary>
        [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
        public string Total { get; set; }
        [JsonProperty("totalPrice", NullValueHandling = NullValueHandling.Ignore)]
        public string TotalPrice { get; set; }
    }
    /// <summary>
    /// One line of a check record; every quantity, amount and price is a string, so formatting such
    /// as decimal places comes from the payload, not from this type.
    /// </summary>
    public class InvCheckListVo
    {
        [JsonProperty("avgPurchasePrice", NullValueHandling = NullValueHandling.Ignore)]
        public string AvgPurchasePrice { get; set; }
        [JsonProperty("avgPurchasePriceAfter", NullValueHandling = NullValueHandling.Ignore)]
        public string AvgPurchasePriceAfter { get; set; }
        [JsonProperty("checkAfterQuantity", NullValueHandling = NullValueHandling.Ignore)]
        public string CheckAfterQuantity { get; set; }
        [JsonProperty("checkQuantity", NullValueHandling = NullValueHandling.Ignore)]
        public string CheckQuantity { get; set; }
        [JsonProperty("checkUpAmount", NullValueHandling = NullValueHandling.Ignore)]
        public string CheckUpAmount { get; set; }
        [JsonProperty("checkUpNum", NullValueHandling = NullValueHandling.Ignore)]
        public string CheckUpNum { get; set; }
        [JsonProperty("coverImageAddress", NullValueHandling = NullValueHandling.Ignore)]
        public string CoverImageAddress { get; set; }
        /// <summary>
        /// Nullable like the header id, so a line with no id stays null.
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
        [JsonProperty("productBarCode", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductBarCode { get; set; }
        [JsonProperty("productName", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductName { get; set; }
        [JsonProperty("unitName", NullValueHandling = NullValueHandling.Ignore)]
        public string UnitName { get; set; }
    }
}
