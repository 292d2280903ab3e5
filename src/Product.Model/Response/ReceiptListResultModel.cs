/*
 * Describes a list of stock documents. ReceiptListResultModel holds ReceiptListData rows next to
 * the inherited status fields, and each row carries the same header fields as the detail reply,
 * including its InvReceiptListVo lines. InvReceiptListVo is one product line of a document. Nearly
 * all values stay strings, and only the price fields are parsed as decimals.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Http;
using System.Collections.Generic;

namespace Product.Model.Response
{
    /// <summary>
    /// ListDatas has no JsonProperty, so Json.NET fills it only from a key matching its own name,
    /// ignoring case. When that key is absent the list stays null.
    /// </summary>
    public class ReceiptListResultModel: ProductResBase
    {
      
        /// <summary>
        /// 列表
        /// </summary>
        public List<ReceiptListData> ListDatas { get; set; }
    }

    /// <summary>
    /// ReceiptListData repeats the header fields of ReceiptListDetailResultModel without the
    /// ProductResBase status fields. A change to one set of JSON keys usually has to be mirrored in
    /// the other. BusinessType and OperateType are strings whose summaries number the same kinds in
    /// reverse order, so a purchase receipt shows as "0" in one and "5" in the other.
    /// </summary>
    public class ReceiptListData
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
        /// Kept as the server's text, with no link to BusinessType made here.
        /// </summary>
        [JsonProperty("businessTypeConvert", NullValueHandling = NullValueHandling.Ignore)]
        public string BusinessTypeConvert { get; set; }

        /// <summary>
        /// CreateTime is not parsed into a date, so ordering by it is ordering of strings.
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
    /// <summary>
    /// Here Id is a string, while the header classes hold Id as long?. Only ProductPurchasePrice
    /// and ProductTotalPrice are parsed as numbers (decimal?, null when absent). ActualInvNum and
    /// ProductProductionTime stay strings, so quantities or dates must be parsed before use. No
    /// field is computed from another in this class.
    /// </summary>
    public class InvReceiptListVo
    {
        /// <summary>
        /// 实际数量
        /// </summary>
        [JsonProperty("actualInvNum", NullValueHandling = NullValueHandling.Ignore)]
        public string ActualInvNum { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        [JsonProperty("batchNo", NullValueHandling = NullValueHandling.Ignore)]
        public string BatchNo { get; set; }

        /// <summary>
        /// 缩略图
        /// </summary>
        [JsonProperty("coverImageAddress", NullValueHandling = NullValueHandling.Ignore)]
        public string CoverImageAddress { get; set; }

        /// <summary>
        /// id
        /// </summary>
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        /// <summary>
        /// 商品条码
        /// </summary>
        [JsonProperty("productBarCode", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductBarCode { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        [JsonProperty("productName", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductName { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        [JsonProperty("productProductionTime", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductProductionTime { get; set; }

        /// <summary>
        /// 进货价
        /// </summary>
        [JsonProperty("productPurchasePrice", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? ProductPurchasePrice { get; set; }


        /// <summary>
        /// 总金额
        /// </summary>
        [JsonProperty("productTotalPrice", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? ProductTotalPrice { get; set; }

        /// <summary>
        /// 供应商名称
        /// </summary>
        [JsonProperty("supplierName", NullValueHandling = NullValueHandling.Ignore)]
        public string SupplierName { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        [JsonProperty("unitName", NullValueHandling = NullValueHandling.Ignore)]
        public string UnitName { get; set; }
    }
}
