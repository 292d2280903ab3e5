using System;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 销售订单项目优惠
    /// </summary>
    public class OrderItemPreferential : TenantStoreEntityBase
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
        /// 销售订单项目Id
        /// </summary>
        public long OrderItemId { get; set; }
        /// <summary>
        /// 商品ID
        /// </summary>
        public long ProductId { get; set; }
        /// <summary>
        /// 商品类系路径
        /// </summary>
        public string CategoryPath { get; set; }
        /// <summary>
        /// 商品类系ID
        /// </summary>
        public long CategoryId { get; set; }
        /// <summary>
        /// 规格ID
        /// </summary>
        public long SpecId { get; set; }
        /// <summary>
        /// 上次优惠类型
        /// </summary>
        public PreferentialType LastPreferentialType { get; set; }
        /// <summary>
        /// 上次优惠简述
        /// </summary>
        public string LastPreferentialBrief { get; set; }
       /// <summary>
        /// 优惠类型
        /// </summary>
        public PreferentialType PreferentialType { get; set; }
        /// <summary>
        /// 优惠定价方式
        /// </summary>
        public PreferentialPricingWay PricingWay { get; set; }
        /// <summary>
        /// 优惠定价方式分类
        /// </summary>
        public PreferentialPricingWayCategory PricingWayCategory { get; set; }
        /// <summary>
        /// 优惠后价重
        /// </summary>
        public decimal PrePrice { get; set; }
        /// <summary>
        /// 优惠后金额
        /// </summary>
        public decimal PreAmount { get; set; }
        /// <summary>
        /// 优惠值（升价为升价的金额或每份升几元，降价为降价的金额或降价几折）
        /// </summary>
        public decimal DiscountValue { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal PreferentialAmount { get; set; }

        /// <summary>
        /// 最后优惠定价
        /// </summary>
        public decimal PostPrice { get; set; }
        /// <summary>
        /// 最后优惠Amount
        /// </summary>
        public decimal PostAmount { get; set; }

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
        /// 优惠对应的会员ID
        /// </summary>
        public long MemberId { get; set; }
        /// <summary>
        /// 优惠对应的会员No
        /// </summary>
        public string MemberNo { get; set; }
        /// <summary>
        /// 优惠对应的消息
        /// </summary>
        public string PromotionInfo { get; set; }
        /// <summary>
        /// 优惠简述（折扣(7折)、改价(9元)、赠送()、升级（MA-1.50,MB-3.00）、套餐优惠(6.50元)：限时)
        /// </summary>
        public string PreferentialBrief { get; set; }

        /// <summary>
        /// 赠送原因
        /// </summary>
        public string GiveReason { get; set; }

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
        /// <summary>
        /// 授权人ID
        /// </summary>
        public long AccreditUserId { get; set; }
        /// <summary>
        /// 授权人
        /// </summary>
        public string AccreditUser { get; set; }
        /// <summary>
        /// 商品优惠范围
        /// </summary>
        public ProductScope Scope { get; set; }
    }
}
