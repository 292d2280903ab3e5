using Newtonsoft.Json;
using PropertyChanged;

namespace MiveDor.Cashier.Common.Model.Inventory
{
    /// <summary>
    /// 盘存配置dto
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class InventoryConfigDto
    {
        #region 属性

        /// <summary>
        /// 库存不足预警
        /// </summary>
        [JsonProperty("inventoryWarning")]
        public bool InventoryWarning { get; set; }

        /// <summary>
        /// 允许负库存
        /// </summary>
        [JsonProperty("negative")]
        public bool Negative { get; set; }

        /// <summary>
        /// 安全库存
        /// </summary>
        [JsonProperty("safetyQuantity")]
        public string SafetyQuantity { get; set; }

        /// <summary>
        /// 单品价格方案
        /// 0-按最新进价；1-按平均进价
        /// </summary>
        [JsonProperty("salePriceMode")]
        public int SalePriceMode { get; set; }

        /// <summary>
        /// 商品即将过期的定义
        /// 是否按照工作日/ true-工作日 false-自然日
        /// </summary>
        [JsonProperty("warningDaysType")]
        public bool WarningDaysType { get; set; }

        /// <summary>
        /// 允许自动拆零
        /// </summary>
        [JsonProperty("autoUnpack")]
        public bool AutoUnpack { get; set; }

        /// <summary>
        /// 临时商品的利润率
        /// </summary>
        [JsonProperty("temporaryGoodsProfitRate")]
        public string TemporaryGoodsProfitRate { get; set; }

        #endregion
    }
}
