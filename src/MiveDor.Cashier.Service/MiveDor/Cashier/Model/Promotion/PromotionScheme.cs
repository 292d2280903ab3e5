using System;
using System.Collections.Generic;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.Promotion
{
    /// <summary>
    /// 促销方案（由同一方案的促销明细聚合而成）
    /// </summary>
    public class PromotionScheme
    {
        /// <summary>
        /// 促销方案id
        /// </summary>
        public long PromotionId { get; set; }

        /// <summary>
        /// 促销方案名称
        /// </summary>
        public string PromotionName { get; set; }

        /// <summary>
        /// 促销单号
        /// </summary>
        public string PromotionNo { get; set; }

        /// <summary>
        /// 促销开始日期
        /// </summary>
        public DateTime PromotionStartDate { get; set; }

        /// <summary>
        /// 促销结束日期
        /// </summary>
        public DateTime PromotionEndDate { get; set; }

        /// <summary>
        /// 促销开始时段
        /// </summary>
        public string PromotionStartTime { get; set; }

        /// <summary>
        /// 促销结束时段
        /// </summary>
        public string PromotionEndTime { get; set; }

        /// <summary>
        /// 促销适用的星期
        /// </summary>
        public string PromotionWeekday { get; set; }

        /// <summary>
        /// 仅会员可用
        /// </summary>
        public bool OnlyMemberFlag { get; set; }

        /// <summary>
        /// 是否所有会员等级
        /// </summary>
        public bool MemberLevelALL { get; set; }

        /// <summary>
        /// 适用的会员等级id
        /// </summary>
        public List<long> MemberLevelIds { get; set; } = new List<long>();

        /// <summary>
        /// 促销模式
        /// </summary>
        public PromotionMode Mode { get; set; }

        /// <summary>
        /// 促销模式对应的优惠类型
        /// </summary>
        public PreferentialType PreferentialType => PreferentialHelper.MapToPreferentialType(Mode);

        /// <summary>
        /// 促销范围
        /// </summary>
        public ProductScope Scope { get; set; }

        /// <summary>
        /// 方案折扣（如88表示88%）
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// 审核日期
        /// </summary>
        public DateTime ConfirmDate { get; set; }

        /// <summary>
        /// 是否允许与其他优惠叠加
        /// </summary>
        public bool AllowPreferential { get; set; }

        /// <summary>
        /// 是否允许使用优惠券
        /// </summary>
        public bool AllowUseCoupon { get; set; }

        /// <summary>
        /// 是否允许积分
        /// </summary>
        public bool AllowRewardPoint { get; set; }

        /// <summary>
        /// 是否倍数促销
        /// </summary>
        public bool Multiple { get; set; }

        /// <summary>
        /// 活动周期类型
        /// </summary>
        public ActivityCycleType CycleType { get; set; }

        /// <summary>
        /// 活动周期值
        /// </summary>
        public string CycleValue { get; set; }

        /// <summary>
        /// 订单金额优惠
        /// </summary>
        public decimal OrderDiscount { get; set; }

        /// <summary>
        /// 订单金额优惠-启用
        /// </summary>
        public bool OrderDiscountEnabled { get; set; }

        /// <summary>
        /// 订单倍数积分
        /// </summary>
        public decimal OrderMultiplePoint { get; set; }

        /// <summary>
        /// 订单倍数积分-启用
        /// </summary>
        public bool OrderMultiplePointEnabled { get; set; }

        /// <summary>
        /// 时间限制类型
        /// </summary>
        public TimeLimitType TimeLimitType { get; set; }

        /// <summary>
        /// 方案的全部明细
        /// </summary>
        public List<PromotionItem> AllItems { get; set; } = new List<PromotionItem>();

        /// <summary>
        /// 参与促销的明细
        /// </summary>
        public List<PromotionItem> IncludedItems { get; set; } = new List<PromotionItem>();

        /// <summary>
        /// 排除在促销外的明细
        /// </summary>
        public List<PromotionItem> ExcludedItems { get; set; } = new List<PromotionItem>();
    }
}
