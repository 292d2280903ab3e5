/*
 * Models a list of waste records, each with its own header and item rows; the row type
 * InvWasteListVo is also used by the waste detail model. Members bind through the JSON keys in the
 * attributes and skip nulls.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Product.Model.Response
{
    public class InvWasteListResultModel : ProductResBase
    {
        /// <summary>
        /// Without a JsonProperty this binds to the key ListDatas, matched case-insensitively on
        /// read, and it is written even when null.
        /// </summary>
        public List<InvWasteListData> ListDatas { get; set; }
    }
    public class InvWasteListData
    {
        [JsonProperty("createUser", NullValueHandling = NullValueHandling.Ignore)]
        public string CreateUser { get; set; }
        /// <summary>
        /// Nullable, so an absent record id stays null.
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
        [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
        public string Total { get; set; }
        [JsonProperty("totalPrice", NullValueHandling = NullValueHandling.Ignore)]
        public string TotalPrice { get; set; }
        [JsonProperty("wasteList", NullValueHandling = NullValueHandling.Ignore)]
        public List<InvWasteListVo> WasteList { get; set; }
        [JsonProperty("wasteNo", NullValueHandling = NullValueHandling.Ignore)]
        public string WasteNo { get; set; }
        [JsonProperty("wasteReason", NullValueHandling = NullValueHandling.Ignore)]
        public string WasteReason { get; set; }
        /// <summary>
        /// WasteSpecies is an int: a null or absent value leaves 0, and a value that cannot be read
        /// as an integer makes deserialization fail.
        /// </summary>
        [JsonProperty("wasteSpecies", NullValueHandling = NullValueHandling.Ignore)]
        public int WasteSpecies { get; set; }
        [JsonProperty("wasteTime", NullValueHandling = NullValueHandling.Ignore)]
        public string WasteTime { get; set; }
        [JsonProperty("wasteTypeConvert", NullValueHandling = NullValueHandling.Ignore)]
        public string WasteTypeConvert { get; set; }
    }
    /// <summary>
    /// One wasted item; its Id is a string, unlike the long ids on the record types, so it is
    /// compared and passed as text.
    /// </summary>
    public class InvWasteListVo
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }
        [JsonProperty("batchNo", NullValueHandling = NullValueHandling.Ignore)]
        public string BatchNo { get; set; }
        [JsonProperty("coverImageAddress", NullValueHandling = NullValueHandling.Ignore)]
        public string CoverImageAddress { get; set; }
        [JsonProperty("productBarCode", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductBarCode { get; set; }
        [JsonProperty("productionDate", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductionDate { get; set; }
        [JsonProperty("productName", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductName { get; set; }
        [JsonProperty("unitName", NullValueHandling = NullValueHandling.Ignore)]
        public string UnitName { get; set; }
        /// <summary>
        /// WastePrice, WasteQuantity and WasteTotalPrice are strings, so they must be parsed before
        /// any arithmetic, and their formatting comes from the payload.
        /// </summary>
        [JsonProperty("wastePrice", NullValueHandling = NullValueHandling.Ignore)]
        public string WastePrice { get; set; }
        [JsonProperty("wasteQuantity", NullValueHandling = NullValueHandling.Ignore)]
        public string WasteQuantity { get; set; }
        [JsonProperty("wasteTotalPrice", NullValueHandling = NullValueHandling.Ignore)]
        public string WasteTotalPrice { get; set; }
    }
}
