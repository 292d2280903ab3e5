/*
 * Models a list of stock check records, each with a short per-product summary.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Product.Model.Response
{
    public class InvCheckListResultModel : ProductResBase
    {
        /// <summary>
        /// Has no JsonProperty, so it binds to the key ListDatas, matched without regard to case
        /// when reading, and with default null handling it is written as null when unset.
        /// </summary>
        public List<InvCheckListData> ListDatas { get; set; }
    }
    /// <summary>
    /// One check record, with the same keys as the header of InvCheckDetailListResultModel except
    /// reason.
    /// </summary>
    public class InvCheckListData
    {
        [JsonProperty("checkList", NullValueHandling = NullValueHandling.Ignore)]
        public List<CheckListInfo> CheckList { get; set; }
        [JsonProperty("checkTypeConvert", NullValueHandling = NullValueHandling.Ignore)]
        public string CheckTypeConvert { get; set; }
        [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
        public string Total { get; set; }
        [JsonProperty("totalPrice", NullValueHandling = NullValueHandling.Ignore)]
        public string TotalPrice { get; set; }
        [JsonProperty("checkNo", NullValueHandling = NullValueHandling.Ignore)]
        public string CheckNo { get; set; }
        [JsonProperty("operateTime", NullValueHandling = NullValueHandling.Ignore)]
        public string OperateTime { get; set; }
        [JsonProperty("createUser", NullValueHandling = NullValueHandling.Ignore)]
        public string CreateUser { get; set; }
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
    }
    /// <summary>
    /// A slimmer check line carrying only productName and checkAfterQuantity.
    /// </summary>
    public class CheckListInfo
    {
        [JsonProperty("checkAfterQuantity", NullValueHandling = NullValueHandling.Ignore)]
        public string CheckAfterQuantity { get; set; }
        [JsonProperty("productName", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductName { get; set; }
    }
}
