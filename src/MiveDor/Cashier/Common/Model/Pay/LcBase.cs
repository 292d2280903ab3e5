using Newtonsoft.Json;

namespace MiveDor.Cashier.Common.Model.Pay;

/// <summary>
/// 央行基本参数
/// </summary>
public class LcBase
{
    /// <summary>
    /// 交易是否成功
    /// </summary>
    [JsonIgnore]
    public bool Success { get; set; }

    /// <summary>
    /// 返回码
    /// </summary>
    [JsonProperty("return_code")]
    public string? ReturnCode { get; set; }

    /// <summary>
    /// 返回信息
    /// </summary>
    [JsonProperty("return_msg")]
    public string? ReturnMsg { get; set; }

    /// <summary>
    /// 业务结果
    /// </summary>
    [JsonProperty("result_code")]
    public string? ResultCode { get; set; }

    /// <summary>
    /// 系统流水号
    /// </summary>
    [JsonProperty("trace_no")]
    public string? TraceNo { get; set; }

    /// <summary>
    /// 签名
    /// </summary>
    [JsonProperty("key_sign")]
    public string? KeySign { get; set; }
}
