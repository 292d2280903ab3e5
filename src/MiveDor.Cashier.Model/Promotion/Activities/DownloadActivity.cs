using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model.Sync;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.Promotion.Activities
{
    /// <summary>
    /// This is the incremental download of marketing campaigns from the back office. Property names
    /// are lower case because they follow the fields of the downloaded data.
    /// </summary>
    [DownloadDataMeta(DataCode = "Activity", DataName = "营销活动", ApiPath = "marketingActivity/incremental/downloadActivity")]
    public class DownloadActivity : DownloadItem
    {
        /// <summary>
        /// id
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 租户
        /// </summary>
        public long tenantId { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate { get; set; }
        
        /// <summary>
        /// 异动人
        /// </summary>
        public string modifyUser { get; set; }

        /// <summary>
        /// 活动类型
        /// </summary>
        public int activityType { get; set; }

        /// <summary>
        /// 活动大类
        /// </summary>
        public int activityGroup { get; set; }

        /// <summary>
        /// 活动名称
        /// </summary>
        public string activityName { get; set; }

       
        /// <summary>
        /// 时间限制类型
        /// </summary>
        public int timeLimitType { get; set; }

        /// <summary>
        /// 活动状态
        ///                正常-1
        ///                禁用-2
        ///                过期-3
        ///            
        /// </summary>
        public int activityStatus { get; set; }

        /// <summary>
        /// 是否全部门店
        /// </summary>
        public bool allStore { get; set; }

        /// <summary>
        /// 是否网店
        /// </summary>
        public bool allOnlineStore { get; set; }

        /// <summary>
        /// 是否线下门店
        /// </summary>
        public bool allOfflineStore { get; set; }

        /// <summary>
        /// 仅对会员有效
        /// </summary>
        public bool onlyMemberFlag { get; set; }

        /// <summary>
        /// 是否所有等级
        /// </summary>
        public bool memberLevelAll { get; set; }

        /// <summary>
        /// 会员等级ids
        /// </summary>
        public List<long> memberLevelIds { get; set; }

        /// <summary>
        /// 发放积分
        /// </summary>
        public bool rewardPoint { get; set; }

        /// <summary>
        /// 发放优惠券
        /// </summary>
        public bool rewardCoupon { get; set; }

        /// <summary>
        /// 兑换积分
        /// </summary>

        public int pointValue { get; set; }

        /// <summary>
        /// 发行总量(优惠券发行量)
        /// </summary>

        public int totalLimit { get; set; }

        /// <summary>
        /// 已发放总量(优惠券已领取数量)
        /// </summary>

        public int sendQuantity { get; set; }

        /// <summary>
        /// 每人限领数量
        /// </summary>
        public int perPersonLimit { get; set; }

        /// <summary>
        /// 审核人id
        /// </summary>
        public string auditorId { get; set; }

        /// <summary>
        /// 领取方式
        /// </summary>
        public bool receiveMode { get; set; }

        /// <summary>
        /// 领取时间限定
        /// </summary>
        public int receiveDateType { get; set; }

        /// <summary>
        /// 生日券(日)
        /// </summary>
        public decimal birthdayMultiple { get; set; }

        /// <summary>
        /// 周倍数
        /// </summary>
        public decimal birthWeekMultiple { get; set; }

        /// <summary>
        /// 月倍数
        /// </summary>
        public decimal birthMonthMultiple { get; set; }

        /// <summary>
        /// 限定商品
        /// </summary>
        public List<DownloadActivityProductsItem> products { get; set; }

        /// <summary>
        /// 指定门店
        /// </summary>
        public List<ActivityStore> offlineStores { get; set; }

        /// <summary>
        /// 促销开始时间
        /// </summary>
        public string startDate { get; set; }

        /// <summary>
        /// 促销结束时间
        /// </summary>
        public string endDate { get; set; }

        /// <summary>
        /// 删除标识
        /// </summary>
        public bool DeleteFlag { get; set; }

        /// <summary>
        /// 订单最低消费
        /// </summary>
        public decimal minOrderAmount { get; set; }

        /// <summary>
        /// 个人限领类型:1.周期内有效领取次数,2.会员等级限领(等级id:领取次数)
        /// </summary>
        public int personalLimitType { get; set; }

        /// <summary>
        /// 个人限领值:周期内有效领取次数
        /// </summary>
        public int personalLimitValue { get; set; }

        /// <summary>
        /// 优惠券互斥关系
        /// </summary>
        public bool couponMutex { get; set; }

        /// <summary>
        /// 活动关联商品:1(全部商品,没有适用商品), 2(部分商品，需要关联适用商品)
        /// </summary>
        public ProductScope productScope { get; set; }

        /// <summary>
        /// 是否在POS端发放优惠券
        /// </summary>
        public bool couponLaunchAtPos { get; set; }

        /// <summary>
        /// 活动周期类型
        /// </summary>
        public ActivityCycleType cycleType { get; set; }

        /// <summary>
        /// 活动周期值:当cycleType=ActivityCycleType.WeekInWeekMsgOut，则cycleValue为二进制值，如：周一到周日，则cycleValue=7，表示为最大范围，
        /// 周一，周三，周五则cycleValue=1+4+16=21，注：周一二进制对应值为1=1*2的0次方，周二对应为2=1*2的1次方，
        /// 周三对应值为4=1*2的2次方，周四为8=1*2的3次方，周五为16=2的4次方,周六为32=2的5次方，周日为64=2的6次方
        /// </summary>
        public string cycleValue { get; set; }

        /// <summary>
        /// 订单金额优惠-启用，不启用
        /// </summary>
        public bool orderDiscountEnabled { get; set; }

        /// <summary>
        /// 订单金额优惠(元)
        /// </summary>
        public int orderDiscount { get; set; }

        /// <summary>
        /// 订单倍数积分-启用，不启用
        /// </summary>
        public bool orderMultiplePointEnabled { get; set; }

        /// <summary>
        /// 订单倍数积分:倍数
        /// </summary>
        public int orderMultiplePoint { get; set; }
    }

    /// <summary>
    /// This is one product or category line of a campaign. Its fields are kept as downloaded, in
    /// the same naming style.
    /// </summary>
    public class DownloadActivityProductsItem
    {
        public long activityId { get; set; }

        public int productItemType { get; set; }

        /// <summary>
        /// The name suggests this marks whether the line is inside or outside the campaign scope.
        /// </summary>
        public bool included { get; set; }

        public long categoryId { get; set; }
        public string categoryNo { get; set; }

        public string categoryName { get; set; }

        public long productId { get; set; }

        public string barCode { get; set; }

        public string subNo { get; set; }

        public long specId { get; set; }

        public string specName { get; set; }

        public long unitId { get; set; }

        public string unitName { get; set; }

        public decimal salePrice { get; set; }

        public decimal reducedAmount { get; set; }

        public decimal discount { get; set; }

        public decimal specialPrice { get; set; }

        public int personalLimit { get; set; }

        public long id { get; set; }

        public long tenantId { get; set; }

        public bool DeleteFlag { get; set; }
    }
}
