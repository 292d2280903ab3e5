using System;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 门店销售订单优惠表
    /// </summary>
    public class OrderPreferential:TenantStoreEntityBase
    {
        /// <summary>
        /// 销售订单id
        /// </summary>
        public long OrderId { get; set; }
        /// <summary>
        /// 销售订单No
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 销售订单类型
        /// </summary>
        public SaleOrderType OrderType { get; set; }
        /// <summary>
        /// 堂吃完成时间
        /// </summary>
        public DateTime Finishdate { get; set; }
        /// <summary>
        /// 优惠类型
        /// </summary>
        public PreferentialType PreferentialType { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal PreferentialAmount { get; set; }
        /// <summary>
        /// 优惠对应的促销ID
        /// </summary>
        public long PromotionId { get; set; }
        /// <summary>
        /// 促销模式
        /// </summary>
        public PromotionMode PromotionMode { get; set; }
        /// <summary>
        /// 优惠对应的促销单项ID
        /// </summary>
        public long PromotionItemId { get; set; }
        /// <summary>
        /// 优惠对应的活动ID
        /// </summary>
        public long ActivityId { get; set; }
        /// <summary>
        /// 活动类型
        /// </summary>
        public MarketingActivityType ActivityType { get; set; }
        /// <summary>
        /// 优惠对应的活动单项ID
        /// </summary>
        public long ActivityProductId { get; set; }
        /// <summary>
        /// 会员ID
        /// </summary>
        public long MemberId { get; set; }
        /// <summary>
        /// 会员No
        /// </summary>
        public string MemberNo { get; set; }
        /// <summary>
        /// 操作员ID
        /// </summary>
        public long CreateUserId { get; set; }
        /// <summary>
        /// 操作员（工号）
        /// </summary>
        public string CreateUser { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate { get; set; }
    }
}
