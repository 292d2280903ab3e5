/*
 * Wraps an API response whose Data payload is turned, on first read, into typed inventory and
 * product permission settings, with the product switches kept as strings under camelCase JSON
 * keys.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Model.Inventory;

namespace MiveDor.Cashier.Common.Model.Setting;

public class BasePermissionModel : ApiResponse
{
    private SettingConfig? _actualData;
    public SettingConfig? ActualData
    {
        // ??= caches the first non-null conversion, so later changes to Data go unseen until the
        // setter puts null back. While Data or the conversion gives null, each read tries again.
        get => _actualData ??= Data?.ToDynamicObject<SettingConfig>();
        set => _actualData = value;
    }
}

public class SettingConfig
{
    /// <summary>
    /// 盘点配置
    /// </summary>
    public InventoryConfigDto? InventoryAuthorityResp { get; set; }
    
    /// <summary>
    /// 商品权限配置
    /// </summary>
    public ProductPermission? ProductPermission { get; set; }
}

public class ProductPermission
{
    /// <summary>
    /// 赋码权限控制开关
    /// </summary>
    [JsonProperty("addProductSwitch", NullValueHandling = NullValueHandling.Ignore)]
    public string? AddProductSwitch { get; set; }
    
    /// <summary>
    /// 改价权限配置开关
    /// </summary>
    [JsonProperty("modifyPriceSwitch", NullValueHandling = NullValueHandling.Ignore)]
    public string? ModifyPriceSwitch { get; set; }
    
    /// <summary>
    /// 修改商品权限配置开关
    /// </summary>
    [JsonProperty("modifyProductSwitch", NullValueHandling = NullValueHandling.Ignore)]
    public string? ModifyProductSwitch { get; set; }
}
