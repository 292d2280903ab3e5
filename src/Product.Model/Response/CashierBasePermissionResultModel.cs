/*
 * Models the base permission settings returned to the cashier front end: a wrapper holding two
 * nested groups, inventory settings and product edit switches. Both groups are mapped with
 * explicit Newtonsoft.Json keys and NullValueHandling.Ignore, so either group is null when its key
 * is missing. The switches and modes arrive as strings such as "0" or "1", as the member comments
 * note. Callers therefore compare text, not numbers or booleans.
 */
using Newtonsoft.Json;

namespace Product.Model.Response
{
    /// <summary>
    /// 返回前台系统基础权限响应
    /// </summary>
    public class CashierBasePermissionResultModel
    {
        /// <summary>
        /// 商品权限
        /// </summary>
        [JsonProperty("inventoryAuthorityResp", NullValueHandling = NullValueHandling.Ignore)]
        public InventoryAuthorityResp InventoryAuthorityResp { get; set; }

        /// <summary>
        /// 商品开关
        /// </summary>
        [JsonProperty("productPermission", NullValueHandling = NullValueHandling.Ignore)]
        public ProductPermission ProductPermission { get; set; }
    }

    /// <summary>
    /// SafetyQuantity is the only numeric member in this group. As a non-nullable double it stays 0
    /// when its JSON value is null or absent, whereas the string members stay null.
    /// </summary>
    public class InventoryAuthorityResp 
    {
        /// <summary>
        /// 库存预警开关0关1开
        /// </summary>
        [JsonProperty("inventoryWarning", NullValueHandling = NullValueHandling.Ignore)]
        public string InventoryWarning { get; set; }

        /// <summary>
        /// 负库存0禁止，1允许
        /// </summary>
        [JsonProperty("negative", NullValueHandling = NullValueHandling.Ignore)]
        public string Negative { get; set; }

        /// <summary>
        /// 安全库存
        /// </summary>
        [JsonProperty("safetyQuantity", NullValueHandling = NullValueHandling.Ignore)]
        public double SafetyQuantity { get; set; }

        /// <summary>
        /// 售价模式0无加成1整体固定加成2独立加成
        /// </summary>
        [JsonProperty("salePriceMode", NullValueHandling = NullValueHandling.Ignore)]
        public string SalePriceMode { get; set; }

        /// <summary>
        /// 预警天数指针0生产日期1附件保质期
        /// </summary>
        [JsonProperty("warningDaysType", NullValueHandling = NullValueHandling.Ignore)]
        public string WarningDaysType { get; set; }
    }

    /// <summary>
    /// 商品开关
    /// </summary>
    public class ProductPermission
    {
        /// <summary>
        /// 添加商品开关0关1开
        /// </summary>
        [JsonProperty("addProductSwitch", NullValueHandling = NullValueHandling.Ignore)]
        public string AddProductSwitch { get; set; }
        /// <summary>
        /// 改价开关0关1开
        /// </summary>
        [JsonProperty("modifyPriceSwitch", NullValueHandling = NullValueHandling.Ignore)]
        public string ModifyPriceSwitch { get; set; }  
        /// <summary>
        /// 修改商品开关0关1开
        /// </summary>
        [JsonProperty("modifyProductSwitch", NullValueHandling = NullValueHandling.Ignore)]
        public string ModifyProductSwitch { get; set; }
    }
}
