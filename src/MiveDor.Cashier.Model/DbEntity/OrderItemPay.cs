using System;
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 门店销售订单支付明细表 
    /// </summary>
    public class OrderItemPay:TenantStoreEntityBase
    {
        /// <summary>
        /// 支付ID
        /// </summary>
        public long OrderPayId { get; set; }
        /// <summary>
        /// 销售订单id
        /// </summary>
        public long OrderId { get; set; }
        /// <summary>
        /// 销售订单no
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 销售订单类型
        /// </summary>
        public SaleOrderType OrderType { get; set; }
        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime Finishdate { get; set; }

        /// <summary>
        /// 销售订单项目ID
        /// </summary>
        public long OrderItemId { get; set; }
        /// <summary>
        /// 商品ID
        /// </summary>
        public long ProductId { get; set; }
        /// <summary>
        /// 规格ID
        /// </summary>
        public long SpecId { get; set; }
        /// <summary>
        /// 商品类别ID
        /// </summary>
        public long CategoryId { get; set; }
        /// <summary>
        /// 商品类系路径
        /// </summary>
        public string CategoryPath { get; set; }
        /// <summary>
        ///支付渠道ID
        /// </summary>
        public long PaymentMethodId { get; set; }
        /// <summary>
        /// 收银台所用支付渠道名称（冗余）
        /// </summary>
        public string PaymentMethodName { get; set; }
        /// <summary>
        /// 支付渠道标识
        /// </summary>
        public string PaymentMethodSign { get; set; }

        /// <summary>
        /// 分摊后实收金额
        /// </summary>
        public decimal SharedAmount { get; set; }
        /// <summary>
        /// 分摊百分比
        /// </summary>
        public decimal SharedPercent { get; set; }
        /// <summary>
        /// 分摊后实收单价
        /// </summary>
        public decimal SharedPrice { get; set; }
        /// <summary>
        /// 已退货（实收）金额
        /// </summary>
        public decimal RefundedAmount { get; set; }


        /// <summary>
        /// 总积分
        /// </summary>
        public int SharedPoint { get; set; }
        /// <summary>
        /// 每单位可兑换积分
        /// </summary>
        public decimal SharedUnitPoint { get; set; }
        /// <summary>
        /// 已退货总积分
        /// </summary>
        public int RefundedPoint { get; set; }


        /// <summary>
        /// 当前操作员ID
        /// </summary>
        public long CreateUserId { get; set; }
        /// <summary>
        /// 当前操作员号(工号)
        /// </summary>
        public string CreateUser { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate { get; set; }

       
        /// <summary>
        /// 退货时，原支付明细ID
        /// </summary>
        public long OriginalOrderPayId { get; set; }
    }
}
