/*
 * Describes one waste record with its header fields and the list of wasted items, using the
 * InvWasteListVo row type from the waste list model.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Product.Model.Response
{
    public class InvWasteListDetailResultModel : ProductResBase
    {
        /// <summary>
        /// Null when wasteList is absent from the payload.
        /// </summary>
        [JsonProperty("wasteList", NullValueHandling = NullValueHandling.Ignore)]
        public List<InvWasteListVo> WasteList { get; set; }
        [JsonProperty("createUser", NullValueHandling = NullValueHandling.Ignore)]
        public string CreateUser { get; set; }
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
        [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
        public string Total { get; set; }
        [JsonProperty("totalPrice", NullValueHandling = NullValueHandling.Ignore)]
        public string TotalPrice { get; set; }
        [JsonProperty("wasteNo", NullValueHandling = NullValueHandling.Ignore)]
        public string WasteNo { get; set; }
        [JsonProperty("wasteReason", NullValueHandling = NullValueHandling.Ignore)]
        public string WasteReason { get; set; }
        /// <summary>
        /// WasteSpecies is a string here but an int on InvWasteListData, so copying between the two
        /// needs a conversion, and a numeric JSON value is held here as text.
        /// </summary>
        [JsonProperty("wasteSpecies", NullValueHandling = NullValueHandling.Ignore)]
        public string WasteSpecies { get; set; }
        [JsonProperty("wasteTime", NullValueHandling = NullValueHandling.Ignore)]
        public string WasteTime { get; set; }
        [JsonProperty("wasteTypeConvert", NullValueHandling = NullValueHandling.Ignore)]
        public string WasteTypeConvert { get; set; }
    }
}
