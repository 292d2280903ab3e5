/*
 * Response model for a paged list of package-spec relations. MultiSpecificationModel converts the
 * inherited Data into PageSpecRecordListResp on first access of ActualData and caches it. That
 * page object carries paging metadata (current page, size, total, pages, sort orders) and a
 * Records list of SpecRecordListResp items, each linking a master and a slave id with name, image,
 * price and total.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Http;
using System.Collections.Generic;

#nullable enable

namespace Product.Model.Response.PackRes;

/// <summary>
/// 包装关系分页列表
/// </summary>
public class MultiSpecificationModel: ApiResponse
{
    private PageSpecRecordListResp _actualData;

    public PageSpecRecordListResp ActualData
    {
        // Same lazy ??= pattern as the other response wrappers: a null conversion result is not
        // cached, so each read while Data is null converts again.
        get => _actualData ??= Data?.ToDynamicObject<PageSpecRecordListResp>();
        set => this._actualData = value;
    }
}

public class PageSpecRecordListResp
{
    [JsonProperty("countId", NullValueHandling = NullValueHandling.Ignore)]
    public string CountId { get; set; }

    [JsonProperty("current", NullValueHandling = NullValueHandling.Ignore)]
    public long? Current { get; set; }

    [JsonProperty("hitCount", NullValueHandling = NullValueHandling.Ignore)]
    public bool? HitCount { get; set; }

    [JsonProperty("maxLimit", NullValueHandling = NullValueHandling.Ignore)]
    public long? MaxLimit { get; set; }

    [JsonProperty("optimizeCountSql", NullValueHandling = NullValueHandling.Ignore)]
    public bool? OptimizeCountSql { get; set; }

    /// <summary>
    /// Orders reuses the OrderItem type declared alongside RecordListResp in the same namespace.
    /// </summary>
    [JsonProperty("orders", NullValueHandling = NullValueHandling.Ignore)]
    public OrderItem[] Orders { get; set; }

    [JsonProperty("pages", NullValueHandling = NullValueHandling.Ignore)]
    public long? Pages { get; set; }

    /// <summary>
    /// If the JSON has no records key this stays null rather than empty, so check it before
    /// iterating.
    /// </summary>
    [JsonProperty("records", NullValueHandling = NullValueHandling.Ignore)]
    public List<SpecRecordListResp> Records { get; set; }

    [JsonProperty("searchCount", NullValueHandling = NullValueHandling.Ignore)]
    public bool? SearchCount { get; set; }

    [JsonProperty("size", NullValueHandling = NullValueHandling.Ignore)]
    public long? Size { get; set; }

    [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
    public long? Total { get; set; }
}

public class SpecRecordListResp
{
    [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
    public string Id { get; set; }

    [JsonProperty("img", NullValueHandling = NullValueHandling.Ignore)]
    public string Img { get; set; }

    [JsonProperty("masterId", NullValueHandling = NullValueHandling.Ignore)]
    public long? MasterId { get; set; }

    [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
    public string Name { get; set; }

    /// <summary>
    /// SalePrice arrives as a string, not a number, so parse it before doing arithmetic.
    /// </summary>
    [JsonProperty("salePrice", NullValueHandling = NullValueHandling.Ignore)]
    public string SalePrice { get; set; }

    [JsonProperty("slaveId", NullValueHandling = NullValueHandling.Ignore)]
    public long? SlaveId { get; set; }

    [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
    public long? Total { get; set; }
}
