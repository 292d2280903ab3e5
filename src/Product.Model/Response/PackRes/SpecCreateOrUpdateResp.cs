/*
 * Holds the ids returned after creating or updating a spec; unlike the list wrappers it does not
 * derive from ApiResponse.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Http;

namespace Product.Model.Response.PackRes;

/// <summary>
/// 规格创建返回数据
/// </summary>
public class SpecCreateOrUpdateResp
{
    [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
    public string Id { get; set; }

    [JsonProperty("slaveId", NullValueHandling = NullValueHandling.Ignore)]
    public string SlaveId { get; set; }
}
