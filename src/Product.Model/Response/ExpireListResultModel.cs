/*
 * Describes one page of expiring stock records as returned by a service: paging metadata plus a
 * list of per-batch rows. Both classes are read and written through Newtonsoft.Json by the keys in
 * the attributes, not by the C# property names. Every member uses NullValueHandling.Ignore, so
 * null members are left out when serializing, and JSON nulls are skipped when reading, which
 * leaves the property at its default.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Product.Model.Response
{
    /// <summary>
    /// Paging counters such as current, size, pages and total are kept as strings, so a caller must
    /// parse them before doing arithmetic, and any key the payload omits stays null.
    /// </summary>
    public class ExpireListResultModel : ProductResBase
    {
        [JsonProperty("countId", NullValueHandling = NullValueHandling.Ignore)]
        public string CountId { get; set; }
        [JsonProperty("current", NullValueHandling = NullValueHandling.Ignore)]
        public string Current { get; set; }
        [JsonProperty("hitCount", NullValueHandling = NullValueHandling.Ignore)]
        public string HitCount { get; set; }
        [JsonProperty("maxLimit", NullValueHandling = NullValueHandling.Ignore)]
        public string MaxLimit { get; set; }
        [JsonProperty("optimizeCountSql", NullValueHandling = NullValueHandling.Ignore)]
        public string OptimizeCountSql { get; set; }
        [JsonProperty("orders", NullValueHandling = NullValueHandling.Ignore)]
        public List<QuerySort> Orders { get; set; }
        [JsonProperty("pages", NullValueHandling = NullValueHandling.Ignore)]
        public string Pages { get; set; }
        /// <summary>
        /// Bound to the JSON key records, so renaming the property is harmless, but changing the
        /// key string breaks binding and leaves the list null.
        /// </summary>
        [JsonProperty("records", NullValueHandling = NullValueHandling.Ignore)]
        public List<ExpireListResp> ExpireList { get; set; }
        [JsonProperty("searchCount", NullValueHandling = NullValueHandling.Ignore)]
        public string SearchCount { get; set; }
        [JsonProperty("size", NullValueHandling = NullValueHandling.Ignore)]
        public string Size { get; set; }
        [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
        public string Total { get; set; }
    }
    /// <summary>
    /// One row of the records list, identified by batch number and id.
    /// </summary>
    public class ExpireListResp
    {
        [JsonProperty("batchNo", NullValueHandling = NullValueHandling.Ignore)]
        public string BatchNo { get; set; }
        [JsonProperty("coverImageAddress", NullValueHandling = NullValueHandling.Ignore)]
        public string CoverImageAddress { get; set; }
        [JsonProperty("dataStatus", NullValueHandling = NullValueHandling.Ignore)]
        public string DataStatus { get; set; }
        [JsonProperty("expireDays", NullValueHandling = NullValueHandling.Ignore)]
        public string ExpireDays { get; set; }
        /// <summary>
        /// Id and ResidualNum are non-nullable, so a missing or null value reads as 0 rather than
        /// failing, and that 0 cannot be told apart from a real zero.
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long Id { get; set; }
        [JsonProperty("productBarCode", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductBarCode { get; set; }
        [JsonProperty("productExpireDays", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductExpireDays { get; set; }
        [JsonProperty("productName", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductName { get; set; }
        [JsonProperty("productProductionTime", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductProductionTime { get; set; }
        [JsonProperty("ptype", NullValueHandling = NullValueHandling.Ignore)]
        public string Ptype { get; set; }
        [JsonProperty("residualNum", NullValueHandling = NullValueHandling.Ignore)]
        public decimal ResidualNum { get; set; }
        [JsonProperty("unitName", NullValueHandling = NullValueHandling.Ignore)]
        public string UnitName { get; set; }
        [JsonProperty("weightWay", NullValueHandling = NullValueHandling.Ignore)]
        public string WeightWay { get; set; }
    }
}
