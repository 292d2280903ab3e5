/*
 * Describes a supplier reference read from JSON, made of an id, a name and a batch number, with
 * any null value skipped.
 */
using Newtonsoft.Json;

namespace Product.Model.Response
{
    /// <summary>
    /// SupplierId is nullable, so a missing or null id stays null and does not become 0.
    /// </summary>
    public class InvSupplierVo
    {
        /// <summary>
        /// 供应商ID
        /// </summary>
        [JsonProperty("supplierId", NullValueHandling = NullValueHandling.Ignore)]
        public long? SupplierId { get; set; }
        /// <summary>
        /// 供应商名称
        /// </summary>
        [JsonProperty("supplierName", NullValueHandling = NullValueHandling.Ignore)]
        public string SupplierName { get; set; }

        /// <summary>
        /// 供应批次号
        /// </summary>
        [JsonProperty("batchNo", NullValueHandling = NullValueHandling.Ignore)]
        public string BatchNo { get; set; }
    }
}
