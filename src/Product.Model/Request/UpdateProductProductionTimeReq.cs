/*
 * JSON request carrying a product batch's shelf-life settings: the batch number, a custom
 * shelf-life flag, expiry days and type, the production time and the warning days. Every value,
 * including dates and day counts, travels as a string, so no numeric or date format is checked
 * when the body is read. Each field is omitted from serialized output when null.
 */
using Newtonsoft.Json;

namespace Product.Model.Request
{
    public class UpdateProductProductionTimeReq
    {
        /// <summary>
        /// 商品批次号
        /// </summary>
        [JsonProperty("batchNo", NullValueHandling = NullValueHandling.Ignore)]
        public string BatchNo { get; set; }
        /// <summary>
        /// 商品是否自定义保质期
        /// 1不允许2允许
        /// </summary>
        [JsonProperty("customShelfLife", NullValueHandling = NullValueHandling.Ignore)]
        public string CustomShelfLife { get; set; }
        /// <summary>
        /// 商品过期时间
        /// </summary>
        [JsonProperty("expireDays", NullValueHandling = NullValueHandling.Ignore)]
        public string ExpireDays { get; set; }
        /// <summary>
        /// 商品过期类型
        /// </summary>
        [JsonProperty("expireType", NullValueHandling = NullValueHandling.Ignore)]
        public string ExpireType { get; set; }
        /// <summary>
        /// 商品生产日期
        /// </summary>
        [JsonProperty("productProductionTime", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductProductionTime { get; set; }
        /// <summary>
        /// 商品到期预警天数
        /// </summary>
        [JsonProperty("shelfLifeWarning", NullValueHandling = NullValueHandling.Ignore)]
        public string ShelfLifeWarning { get; set; }
    }
}
