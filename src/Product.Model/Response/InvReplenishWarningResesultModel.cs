/*
 * Describes a paged replenishment-warning reply that Json.NET reads from one response body.
 * InvReplenishWarningResesultModel adds page metadata and a records list to the status fields it
 * inherits from ProductResBase. The nested orders array becomes QuerySort items, each holding a
 * column and a direction. Each element of the records array becomes an InvReplenishWarningResp,
 * one product row with its stock figures. Nothing here computes or checks values; every number and
 * flag is kept exactly as the server sent it.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Http;
using System.Collections.Generic;

namespace Product.Model.Response
{
    /// <summary>
    /// Paging properties carry no NullValueHandling, so a key that is missing leaves its default: 0
    /// for the longs, false for the flags and null for Orders and records. Callers must handle a
    /// null records list as well as an empty one. Code, Success, Message and trace_no come from the
    /// base class at the same JSON level as the paging fields.
    /// </summary>
    public class InvReplenishWarningResesultModel: ProductResBase
    {
        /// <summary>
        /// 记录数唯一标志
        /// </summary>
        [JsonProperty("countId")]
        public string CountId { get; set; }

        /// <summary>
        /// 当前页
        /// </summary>
        [JsonProperty("current")]
        public long Current { get; set; }

        /// <summary>
        /// 命中计数器
        /// </summary>
        [JsonProperty("hitCount")]
        public bool HitCount { get; set; }

        /// <summary>
        /// 内存中最大缓存数
        /// </summary>
        [JsonProperty("maxLimit")]
        public long MaxLimit { get; set; }

        /// <summary>
        /// 自动优化 COUNT SQL
        /// </summary>
        [JsonProperty("optimizeCountSql")]
        public bool OptimizeCountSql { get; set; }

        /// <summary>
        /// 排序字段信息
        /// </summary>
        [JsonProperty("orders")]
        public List<QuerySort> Orders { get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        [JsonProperty("pages")]
        public long Pages { get; set; }

        /// <summary>
        /// 查询数据列表
        /// </summary>
        [JsonProperty("records")]
        public List<InvReplenishWarningResp> records { get; set; }

        /// <summary>
        /// 是否进行 count 查询
        /// </summary>
        [JsonProperty("searchCount")]
        public bool SearchCount { get; set; }

        /// <summary>
        /// 每页显示条数
        /// </summary>
        [JsonProperty("size")]
        public long Size{ get; set; }

        /// <summary>
        /// 总条数
        /// </summary>
        [JsonProperty("total")]
        public long Total { get; set; }
    }

    /// <summary>
    /// One sort entry. Asc true means ascending on Column; a missing asc key leaves it false, which
    /// reads as descending.
    /// </summary>
    public class QuerySort
    {
        /// <summary>
        /// 是否是升序
        /// </summary>
        [JsonProperty("asc")]
        public bool Asc { get; set; }

        /// <summary>
        /// 字段名
        /// </summary>
        [JsonProperty("column")]
        public string Column { get; set; }
    }

    /// <summary>
    /// ProductId and ProductSpecId are non-nullable, so with NullValueHandling.Ignore a JSON null
    /// is skipped and the id stays 0 instead of failing deserialization. Only CurrentInventory and
    /// CustomSafetyQuantity are parsed as numbers (decimal?, null when absent). ExpectedDays,
    /// MonthlySales and SuggestionInventory stay strings, so any arithmetic on them needs parsing
    /// first.
    /// </summary>
    public class InvReplenishWarningResp
    {
        /// <summary>
        /// The image address is kept as sent, with no checking or resolving.
        /// </summary>
        [JsonProperty("coverImageAddress", NullValueHandling = NullValueHandling.Ignore)]
        public string CoverImageAddress { get; set; }

        /// <summary>
        /// 当前库存
        /// </summary>
        [JsonProperty("currentInventory", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? CurrentInventory { get; set; }

        /// <summary>
        /// 自定义安全库存
        /// </summary>
        [JsonProperty("customSafetyQuantity", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? CustomSafetyQuantity { get; set; }

        /// <summary>
        /// 预计可售日期
        /// </summary>
        [JsonProperty("expectedDays", NullValueHandling = NullValueHandling.Ignore)]
        public string ExpectedDays { get; set; }

        /// <summary>
        /// 月销量
        /// </summary>
        [JsonProperty("monthlySales", NullValueHandling = NullValueHandling.Ignore)]
        public string MonthlySales { get; set; }

        /// <summary>
        /// 商品条码
        /// </summary>
        [JsonProperty("productBarCode", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductBarCode { get; set; }

        /// <summary>
        /// 商品Id 
        /// </summary>
        [JsonProperty("productId", NullValueHandling = NullValueHandling.Ignore)]
        public long ProductId { get; set; }

        /// <summary>
        /// 商品规格Id 
        /// </summary>
        [JsonProperty("productSpecId", NullValueHandling = NullValueHandling.Ignore)]
        public long ProductSpecId { get; set; }

        /// <summary>
        /// ProductName
        /// </summary>
        [JsonProperty("productName", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductName { get; set; }
        /// <summary>
        /// 建议安全库存
        /// </summary>
        [JsonProperty("suggestionInventory", NullValueHandling = NullValueHandling.Ignore)]
        public string SuggestionInventory { get; set; }

        /// <summary>
        /// 商品单位
        /// </summary>
        [JsonProperty("unitName", NullValueHandling = NullValueHandling.Ignore)]
        public string UnitName { get; set; }
    }
}
