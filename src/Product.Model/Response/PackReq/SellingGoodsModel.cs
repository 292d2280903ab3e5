/*
 * Response for unpacking a goods package: the inherited Data payload is converted on demand into
 * OpenProductUnPackResp, which holds the master and slave product ids, spec ids and quantities.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Http;
using System.ComponentModel.DataAnnotations;

namespace Product.Model.Response.PackReq;

/// <summary>
/// 打开商品解包
/// </summary>
public class SellingGoodsModel: ApiResponse
{

    private OpenProductUnPackResp _actualData;

    public OpenProductUnPackResp ActualData
    {
        // The conversion runs on first read and is cached; if Data is null the result stays null
        // and the next read tries again, while the setter replaces the cached value outright.
        get => _actualData ??= Data?.ToDynamicObject<OpenProductUnPackResp>();
        set => this._actualData = value;
    }
}


public class OpenProductUnPackResp
{
    [JsonProperty("masterId", NullValueHandling = NullValueHandling.Ignore)]
    public long MasterId { get; set; }

    [JsonProperty("masterReduceNum", NullValueHandling = NullValueHandling.Ignore)]
    public decimal MasterReduceNum { get; set; }

    [JsonProperty("masterSpecId", NullValueHandling = NullValueHandling.Ignore)]
    public long MasterSpecId { get; set; }

    [JsonProperty("slaveProductAddNum", NullValueHandling = NullValueHandling.Ignore)]
    public decimal SlaveProductAddNum { get; set; }

    [JsonProperty("slaveProductId", NullValueHandling = NullValueHandling.Ignore)]
    public long SlaveProductId { get; set; }

    [JsonProperty("slaveProductSpecId", NullValueHandling = NullValueHandling.Ignore)]
    public long SlaveProductSpecId { get; set; }
}
