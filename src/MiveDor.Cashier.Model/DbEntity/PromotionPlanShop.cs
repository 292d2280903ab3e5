using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.Common.JsonConverter;
using Newtonsoft.Json;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    ///     促销方案门店
    /// </summary>
    [DownloadDataMeta(DataCode = "PlanShopInfo", DataName = "促销方案门店信息")]
    public class PromotionPlanShop : PosBase
    {
        /// <summary>
        ///     妻表编号
        /// </summary>
        public long masterId { get; set; }

        /// <summary>
        ///     门店编号
        /// </summary>
        public long storeId { get; set; }

        /// <summary>
        ///     编号
        /// </summary>
        public long id { get; set; }

        /// <summary>
        ///    租户信息
        /// </summary>
		public string tenantId { get; set; }

        /// <summary>
        ///    门店生效范围
        /// </summary>
        [JsonConverter(typeof(BoolToStoreScopeConverter))]
        public StoreScope storeScope { get; set; }
        /// <summary>
        /// 是否删除
        /// </summary>
        public bool deleteFlag { get; set; }
    }
}
