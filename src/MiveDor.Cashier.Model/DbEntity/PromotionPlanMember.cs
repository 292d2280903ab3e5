 using MiveDor.Cashier.Infrastructure.Attr;
 using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    ///     促销方等级
    /// </summary>
    [DownloadDataMeta(DataCode = "PlanMember", DataName = "促销方案会员等级")]
    public class PromotionPlanMember : PosBase
    {
        /// <summary>
        ///     妻表编号
        /// </summary>
        public long masterId { get; set; }

        /// <summary>
        ///     会员等级编号
        /// </summary>
        public long memberLevelId { get; set; }

        /// <summary>
        ///     编号
        /// </summary>
        public long id { get; set; }

        /// <summary>
        ///    租户信息
        /// </summary>
        public long tenantId { get; set; }

        /// <summary>
        ///     备注
        /// </summary>
        public string memo { get; set; }

        /// <summary>
        /// 是否删除
        /// </summary>
        public bool deleteFlag { get; set; }
    }
}
