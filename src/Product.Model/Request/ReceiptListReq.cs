/*
 * Filters and pages the stock in/out receipt list by business type, time range, receipt type,
 * operation type and receipt number.
 */
using Newtonsoft.Json;

namespace Product.Model.Request
{
    /// <summary>
    /// No property sets null handling, so null strings are written as JSON null and the int fields
    /// always appear, with an InvType of 0 selecting all receipts.
    /// </summary>
    public class ReceiptListReq
    {
        /// <summary>
        /// 时间类型(BUSINESS_TYPE)
        /// </summary>
        [JsonProperty("businessType")]
        public string BusinessType { get; set; }

        [JsonProperty("endTime")]
        public string EndTime { get; set; }

        /// <summary>
        /// 单据类型 0全部 1入库 2出库
        /// </summary>
        [JsonProperty("invType")]
        public int InvType { get; set; }

        /// <summary>
        /// LastId is a string cursor here, unlike the long cursor of ProductInventoryListReq.
        /// </summary>
        [JsonProperty("lastId")]
        public string LastId { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        [JsonProperty("operateType")]
        public string OperateType { get; set; }

        [JsonProperty("pageNum")]
        public int PageNum { get; set; }

        [JsonProperty("pageSize")]
        public int PageSize { get; set; }

        /// <summary>
        /// 出入库单号
        /// </summary>
        [JsonProperty("receiptNo")]
        public string ReceiptNo { get; set; }

        [JsonProperty("startTime")]
        public string StartTime { get; set; }

    }
}
