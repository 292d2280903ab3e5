/*
 * Response model for a paged list of package records. RecordListResp turns the inherited Data into
 * PagePackageRecordListResp on first access of ActualData and keeps it. The page object holds
 * paging counters, OrderItem sort entries and a Records list of PackageRecordListResp, each
 * pairing a master and a slave product with their bar codes, names, prices, images and spec ids.
 * OrderItem is declared here and is also used by PageSpecRecordListResp.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Http;
using System.Collections.Generic;

#nullable enable

namespace Product.Model.Response.PackRes;

public class RecordListResp: ApiResponse
{
    private PagePackageRecordListResp _actualData;

    public PagePackageRecordListResp ActualData
    {
        // Converts on first read; a null result leaves the field null so later reads retry, and
        // assigning ActualData bypasses conversion entirely.
        get => _actualData ??= Data?.ToDynamicObject<PagePackageRecordListResp>();
        set => this._actualData = value;
    }
}

/// <summary>
/// Same field set as PageSpecRecordListResp apart from the record type; the two are separate
/// classes, so a new paging field must be added to each.
/// </summary>
public class PagePackageRecordListResp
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

    [JsonProperty("orders", NullValueHandling = NullValueHandling.Ignore)]
    public OrderItem[] Orders { get; set; }

    [JsonProperty("pages", NullValueHandling = NullValueHandling.Ignore)]
    public long? Pages { get; set; }

    [JsonProperty("records", NullValueHandling = NullValueHandling.Ignore)]
    public List<PackageRecordListResp> Records { get; set; }

    [JsonProperty("searchCount", NullValueHandling = NullValueHandling.Ignore)]
    public bool? SearchCount { get; set; }

    [JsonProperty("size", NullValueHandling = NullValueHandling.Ignore)]
    public long? Size { get; set; }

    [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
    public long? Total { get; set; }
}

/// <summary>
/// One sort entry of the page: Column names the sorted field and Asc gives its direction, null when
/// the JSON omits it.
/// </summary>
public class OrderItem
{
    [JsonProperty("asc", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Asc { get; set; }

    [JsonProperty("column", NullValueHandling = NullValueHandling.Ignore)]
    public string Column { get; set; }
}

/// <summary>
/// Every member is a string or a nullable long, so any key missing from the JSON leaves a null that
/// callers must check before use.
/// </summary>
public class PackageRecordListResp
{
    [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
    public string Id { get; set; }

    [JsonProperty("masterBarCode", NullValueHandling = NullValueHandling.Ignore)]
    public string MasterBarCode { get; set; }

    [JsonProperty("masterId", NullValueHandling = NullValueHandling.Ignore)]
    public long? MasterId { get; set; }

    [JsonProperty("masterPackageName", NullValueHandling = NullValueHandling.Ignore)]
    public string MasterPackageName { get; set; }

    /// <summary>
    /// Sale prices and SlaveNum are strings in this model, so numeric use requires parsing, which
    /// can fail on empty or malformed text.
    /// </summary>
    [JsonProperty("masterSalePrice", NullValueHandling = NullValueHandling.Ignore)]
    public string MasterSalePrice { get; set; }

    [JsonProperty("masterSpecId", NullValueHandling = NullValueHandling.Ignore)]
    public long? MasterSpecId { get; set; }

    /// <summary>
    /// MasterType and SlaveType are raw longs with no mapping to named values in this model.
    /// </summary>
    [JsonProperty("masterType", NullValueHandling = NullValueHandling.Ignore)]
    public long? MasterType { get; set; }

    [JsonProperty("packageImage", NullValueHandling = NullValueHandling.Ignore)]
    public string PackageImage { get; set; }

    [JsonProperty("slaveBarCode", NullValueHandling = NullValueHandling.Ignore)]
    public string SlaveBarCode { get; set; }

    [JsonProperty("slaveId", NullValueHandling = NullValueHandling.Ignore)]
    public long? SlaveId { get; set; }

    [JsonProperty("slaveImage", NullValueHandling = NullValueHandling.Ignore)]
    public string SlaveImage { get; set; }

    [JsonProperty("slaveNum", NullValueHandling = NullValueHandling.Ignore)]
    public string SlaveNum { get; set; }

    [JsonProperty("slavePackageName", NullValueHandling = NullValueHandling.Ignore)]
    public string SlavePackageName { get; set; }

    [JsonProperty("slaveSalePrice", NullValueHandling = NullValueHandling.Ignore)]
    public string SlaveSalePrice { get; set; }

    [JsonProperty("slaveSpecId", NullValueHandling = NullValueHandling.Ignore)]
    public long? SlaveSpecId { get; set; }

    [JsonProperty("slaveType", NullValueHandling = NullValueHandling.Ignore)]
    public long? SlaveType { get; set; }

    [JsonProperty("unitName", NullValueHandling = NullValueHandling.Ignore)]
    public string UnitName { get; set; }
}
