using System;
using System.Collections.Generic;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.Promotion
{
    /// <summary>
    /// 促销明细（促销方案 pos_p_plan 与促销明细 pos_p_plan_detail 联查的一行，方案级字段在每行重复）
    /// </summary>
    public class PromotionItem
    {
        #region 促销明细

        /// <summary>
        /// 促销明细id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 父明细id（0表示顶层明细）
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 商品id
        /// </summary>
        public long ProductId { get; set; }

        /// <summary>
        /// 规格id
        /// </summary>
        public long SpecId { get; set; }

        /// <summary>
        /// 分类id
        /// </summary>
        public long CategoryId { get; set; }

        /// <summary>
        /// 分类路径
        /// </summary>
        public string CategoryPath { get; set; }

        /// <summary>
        /// 品牌id
        /// </summary>
        public long BrandId { get; set; }

        /// <summary>
        /// 是否排除在促销范围外
        /// </summary>
        public bool IsExcluded { get; set; }

        /// <summary>
        /// 满足金额
        /// </summary>
        public decimal BuyAmount { get; set; }

        /// <summary>
        /// 满足数量
        /// </summary>
        public decimal BuyQuantity { get; set; }

        /// <summary>
        /// 明细折扣（如88表示88%）
        /// </summary>
        public decimal ItemDiscount { get; set; }

        /// <summary>
        /// 减免金额
        /// </summary>
        public decimal ReduceAmount { get; set; }

        /// <summary>
        /// 特价
        /// </summary>
        public decimal SpecialPrice { get; set; }

        /// <summary>
        /// 每单限购数量（0表示不限）
        /// </summary>
        public decimal LimitQty { get; set; }

        /// <summary>
        /// 明细开始时间
        /// </summary>
        public string ItemStartTime { get; set; }

        /// <summary>
        /// 明细结束时间
        /// </summary>
        public string ItemEndTime { get; set; }

        #endregion

        #region 促销方案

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

        #endregion

        #region 营销活动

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

        #endregion
    }
}
