/*
 * Describes the detail of one stock document as read from JSON: identifiers, type codes, creator,
 * totals and its product lines as InvReceiptListVo items, along with the status fields inherited
 * from ProductResBase. Every header value except Id stays a string, so numbers such as Total and
 * TotalPrice need parsing before any arithmetic.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Http;
using System.Collections.Generic;

namespace Product.Model.Response
{
    /// <summary>
    /// BusinessType and OperateType are both strings, so code comparisons must use text such as "0"
    /// and not the number 0. Their summaries list the same six kinds in opposite order: purchase
    /// receipt is businessType 0 but operateType 5.
    /// </summary>
    public class ReceiptListDetailResultModel : ProductResBase
    {
        /// <summary>
        /// 盘盈盘亏单号
        /// </summary>
        [JsonProperty("businessNo", NullValueHandling = NullValueHandling.Ignore)]
        public string BusinessNo { get; set; }

        /// <summary>
        /// 业务类型：0-采购入库 1-退货入库 2-报损出库 3-退货出库 4-盘亏出库 5-盘盈入库
        /// </summary>
        [JsonProperty("businessType", NullValueHandling = NullValueHandling.Ignore)]
        public string BusinessType { get; set; }

        /// <summary>
        /// The converted business type text is kept exactly as sent, with no mapping from
        /// BusinessType done here.
        /// </summary>
        [JsonProperty("businessTypeConvert", NullValueHandling = NullValueHandling.Ignore)]
        public string BusinessTypeConvert { get; set; }

        /// <summary>
        /// CreateTime stays raw text and is not parsed into a DateTime, so any sorting or
        /// formatting of it works on the string.
        /// </summary>
        [JsonProperty("createTime", NullValueHandling = NullValueHandling.Ignore)]
        public string CreateTime { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [JsonProperty("createUser", NullValueHandling = NullValueHandling.Ignore)]
        public string CreateUser { get; set; }

        /// <summary>
        /// id
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }

        /// <summary>
        /// 单据类型： 5采购入库 4退货入库 3报损出库 2退货出库 1盘亏出库 0盘盈入库
        /// </summary>
        [JsonProperty("operateType", NullValueHandling = NullValueHandling.Ignore)]
        public string OperateType { get; set; }

        /// <summary>
        /// 商品类目数
        /// </summary>

        [JsonProperty("productCategoryNum", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductCategoryNum { get; set; }

        /// <summary>
        /// 单据列表
        /// </summary>
        [JsonProperty("receiptList", NullValueHandling = NullValueHandling.Ignore)]
        public List<InvReceiptListVo> ReceiptList { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>

        [JsonProperty("receiptNo", NullValueHandling = NullValueHandling.Ignore)]
        public string ReceiptNo { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [JsonProperty("remark", NullValueHandling = NullValueHandling.Ignore)]
        public string Remark { get; set; }
        /// <summary>
        /// 总数
        /// </summary>
        [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
        public string Total { get; set; }
        /// <summary>
        /// 总价
        /// </summary>
        [JsonProperty("totalPrice", NullValueHandling = NullValueHandling.Ignore)]
        public string TotalPrice { get; set; }
    }
}
