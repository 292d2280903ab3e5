using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    ///     促销方案
    /// </summary>
    [DownloadDataMeta(DataCode = "PosPlan", DataName = "促销方案")]
    public class PromotionPlan : PosBase
    {
        /// <summary>
        ///     是否为所有线下门店
        /// </summary>
        public bool allOfflineStore { get; set; }

        /// <summary>
        ///     是否为所有线上门店
        /// </summary>
        public bool allOnlineStore { get; set; }

        /// <summary>
        ///     审核日期
        /// </summary>
        public string confirmDate { get; set; }

        /// <summary>
        ///     审核人
        /// </summary>
        public string confirmUser { get; set; }

        /// <summary>
        ///     截止日期
        /// </summary>
		public string endDate { get; set; }

        /// <summary>
        ///     是否为全部会员等级
        /// </summary>
        public bool memberLevelALL { get; set; }

        /// <summary>
        ///     是否会员专享
        /// </summary>
        public bool onlyMemberFlag { get; set; }

        /// <summary>
        ///     编号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        ///     折扣率
        /// </summary>
        public decimal poDiscount { get; set; }

        /// <summary>
        ///     状态 0 :满……1：满金额……折； 2：满件数……折；
        /// </summary>
        public PromotionMode poMode { get; set; }

        /// <summary>
        ///     方案名称
        /// </summary>
        public string poName { get; set; }

        /// <summary>
        ///     状态 0：新增；1：已审核；2：已禁用
        /// </summary>
        public EnumConfirmStatus poStatus { get; set; }

        /// <summary>
        ///     促销方案类型 0 订单；1 商品；2 组包；3 换购；4 加价换购
        /// </summary>
        public ProductScope poType { get; set; }

        /// <summary>
        ///     促销日期 mo,tus,wes,thu,fri,sat,sun 各种带逗号隔开
        /// </summary>
        public string promotionDay { get; set; }

        /// <summary>
        ///     起始日期
        /// </summary>
        public string startDate { get; set; }

        /// <summary>
        ///     终止日期
        /// </summary>
        public string stopDate { get; set; }

        /// <summary>
        ///     是否禁用
        /// </summary>
        public bool stopFlag { get; set; }

        /// <summary>
        ///     终止人
        /// </summary>
        public string stopUser { get; set; }

        /// <summary>
        ///     是否为线下所有门店--1 是 0 否
        /// </summary>
        public bool storeall { get; set; }

        /// <summary>
        /// 主键带租户信息
        /// </summary>
        public long id { get; set; }

        /// <summary>
        ///     租户信息
        /// </summary>
        public long tenantId { get; set; }

        /// <summary>
        ///    优惠券是否互斥
        /// </summary>
        public bool coupon { get; set; }

        /// <summary>
        ///     积分是否互斥
        /// </summary>
        public bool point { get; set; }

        /// <summary>
        ///    特价是否互斥
        /// </summary>
        public bool specialOffer { get; set; }

        /// <summary>
        ///    促销是否互斥
        /// </summary>
        public bool multiple { get; set; }

        /// <summary>
        ///    会员是否赠送积分
        /// </summary>
        public bool gainPoint { get; set; }


        /// <summary>
        /// 已废弃的字段
        /// </summary>
        public bool deleteFlag { get; set; }

        /// <summary>
        /// 促销开始时间 mm:ss;mm:ss;mm:ss;mm:ss 可有多个促销时段
        /// </summary>
        public string startTime { get; set; }
        /// <summary>
         /// 促销结束时间 mm:ss;mm:ss;mm:ss;mm:ss 可有多个促销时段
         /// </summary>
        public string endTime { get; set; }  

    }
}
