using System;
using System.Collections.Generic;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.Promotion
{
    /// <summary>
    /// 促销明细（促销方案 pos_p_plan 与促销明细 pos_p_plan_detail 联查的一行，方案级字段在每行重复）
    /// </summary>
    public class PromotionItem : PromotionBody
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
