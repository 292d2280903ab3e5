/*
 * Holds one marketing activity row: scope, member limits, reward switches, order-level discount
 * and point multiplier settings. The ActivityItems list starts empty and is kept apart from the
 * row's own columns, so code loading an activity has to fill it from the item rows. ActivityStore
 * and ActivityItem records refer back to this row through their ActivityId.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 营销活动（pos_activity），由下载的营销活动保存而来
    /// </summary>
    public class Activity
    {
        /// <summary>
        /// ActivityItem and ActivityStore rows hold this value in ActivityId.
        /// </summary>
        public long Id { get; set; }

        //租户
        public long TenantId { get; set; }

        //活动类型
        public MarketingActivityType ActivityType { get; set; }

        //活动大类
        public int ActivityGroup { get; set; }

        //活动名称
        public string ActivityName { get; set; }

        //时间限制类型
        public TimeLimitType TimeLimitType { get; set; }

        //活动状态
        public int ActivityStatus { get; set; }

        //活动开始时间
        public DateTime StartDate { get; set; }

        //活动结束时间
        public DateTime EndDate { get; set; }

        //是否全部门店
        public bool AllStore { get; set; }

        //是否网店
        public bool AllOnlineStore { get; set; }

        //是否线下门店
        public bool AllOfflineStore { get; set; }

        //仅对会员有效
        public bool OnlyMemberFlag { get; set; }

        //是否所有等级
        public bool MemberLevelAll { get; set; }

        //会员等级ids，逗号分隔
        public string MemberLevelIdString { get; set; }

        //发放积分
        public bool RewardPoint { get; set; }

        //发放优惠券
        public bool RewardCoupon { get; set; }

        //是否在POS端发放优惠券
        public bool CouponLaunchAtPos { get; set; }

        //优惠券互斥关系
        public bool CouponMutex { get; set; }

        //订单最低消费
        public decimal MinOrderAmount { get; set; }

        //活动关联商品范围
        public ProductScope ProductScope { get; set; }

        //活动周期类型
        public ActivityCycleType CycleType { get; set; }

        //活动周期值
        public string CycleValue { get; set; }

        //订单金额优惠-启用
        public bool OrderDiscountEnabled { get; set; }

        //订单金额优惠
        public decimal OrderDiscount { get; set; }

        //订单倍数积分-启用
        public bool OrderMultiplePointEnabled { get; set; }

        //订单倍数积分:倍数
        public decimal OrderMultiplePoint { get; set; }

        //删除标识
        public bool DeleteFlag { get; set; }

        /// <summary>
        /// The audit fields here are DateTime, while PosOrder keeps its create and modify times as
        /// strings. Code that copies between them needs a conversion.
        /// </summary>
        public string CreateUser { get; set; }

        public DateTime CreateDate { get; set; }

        public string ModifyUser { get; set; }

        public DateTime ModifyDate { get; set; }

        /// <summary>
        /// 活动商品（不存库，存于pos_activity_item）
        /// </summary>
        public List<ActivityItem> ActivityItems { get; set; } = new List<ActivityItem>();
    }
}
