/*
 * Holds the inventory statistics reply. On first read, ActualData turns the ApiResponse Data
 * payload into counts of negative-stock items and items over a month, quarter or year.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Http;

namespace Product.Model.Response
{
    /// <summary>
    /// 库存统计
    /// </summary>
    public class ProductInventoryStatisticsResponse : ApiResponse
    {
        private ProductInventoryStatistics _actualData;

        public ProductInventoryStatistics ActualData
        {
            // When Data is null this returns null without converting. A null result is not cached,
            // so it is computed again on the next read.
            get { return _actualData ??= Data?.ToDynamicObject<ProductInventoryStatistics>(); }
            set { _actualData = value; }
        }
    }

    /// <summary>
    /// The counts are nullable, so a missing figure stays null and can be told apart from a real
    /// zero.
    /// </summary>
    public class ProductInventoryStatistics
    {
        /// <summary>
        /// 负库存商品数量
        /// </summary>
        [JsonProperty("negativeInventory", NullValueHandling = NullValueHandling.Ignore)]
        public long? NegativeInventory { get; set; }

        /// <summary>
        /// 超月
        /// </summary>
        [JsonProperty("overMonth", NullValueHandling = NullValueHandling.Ignore)]
        public long? OverMonth { get; set; }

        /// <summary>
        /// 超季
        /// </summary>
        [JsonProperty("overQuarter", NullValueHandling = NullValueHandling.Ignore)]
        public long? OverQuarter { get; set; }

        /// <summary>
        /// 超年
        /// </summary>
        [JsonProperty("overYear", NullValueHandling = NullValueHandling.Ignore)]
        public long? OverYear { get; set; }
    }
}
