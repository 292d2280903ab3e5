using System;
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Model.SaleOrder 
{
	/// <summary>
	/// Request naming the order to return and the device that sends it, both as strings.
	/// </summary>
	public class ReturnSaleOrderParam
	{
		public string OrderId
		{
			get;
			set;
		}
		public string DeviceId
		{
			get;
			set;
		}
	}
	/// <summary>
	/// One sale line as returned for a refund. Amount fields mix decimal and double, so sums that
	/// cross the two types need explicit conversion.
	/// </summary>
	public class ReturnSaleOrder
	{
        /// <summary>
        /// 活动描述
        /// </summary>
        public string activity { get; set; }
        /// <summary>
        /// 活动ID
        /// 订单交易流水表z_pos_order_flow的ActivityId
        /// </summary>
        public long activityId { get; set; }
        /// <summary>
        /// 促销活动明细Id
        /// </summary>
        public long activityProductId { get; set; }
        /// <summary>
        /// 活动类型
        /// </summary>
        public int activityType { get; set; }
        /// <summary>
        /// 总金额
        /// 原价（pos_order_flow.originalAmount）×数量
        /// </summary>
		public decimal amount { get; set; }
		public string barCode { get; set; }
        /// <summary>
        /// 讨价还价原因类型
        /// </summary>
        public string bargainReason { get; set; }
		public long brandId { get; set; }
		public string brandName { get; set; }
		public long categoryId { get; set; }
		public string categoryName { get; set; }
		public long clientOrderDetailId { get; set; }
        /// <summary>
        /// 成本金额
        /// 成本重计算
        /// </summary>
		public decimal costAmount { get; set; }
        /// <summary>
        /// 当前成本价
        /// </summary>
		public decimal costPrice { get; set; }
        /// <summary>
        /// 成本价比率 
        /// </summary>
		public double costRate { get; set; }
        /// <summary>
        /// 成本比率金额
        /// </summary>
		public double costRateAmount { get; set; }
		public string createDate { get; set; }
		public string createUser { get; set; }
        /// <summary>
        /// 优惠金额 
        /// discountAmount=ManualDiscountAmount+OrderPromotionSaleTotal
        /// 表z_pos_order_flow的discountAmount
        /// </summary>
        public decimal discountAmount { get; set; }
        /// <summary>
        /// 优惠类型:无,手工打折,手工改价,手工减价,积分兑现,促销活动,返利抵现.
        /// 受活动（SCRAP）表TYPE(NONE=0b0000,DISCOUNT=0b0001,COST=0b0010,REDUCE=0b0100)多选1影响
        /// </summary>
        public int firstPreferentialType { get; set; }
        /// <summary>
        /// 赠送金额
        /// 原价（pos_order_flow.originalAmount）×赠送数量
        /// </summary>
		public decimal giftAmount { get; set; }
        /// <summary>
        /// 明细级手工赠送数量
        /// </summary>
		public decimal giftQuantity { get; set; }
        /// <summary>
        /// 明细级手工赠送的原因
        /// </summary>
        public string giftReason { get; set; }
		public long id { get; set; }
		public string isPaymentList { get; set; }
        /// <summary>
        /// 加价标记
        /// </summary>
        public string isPlus { get; set; }
        /// <summary>
        /// 客户端流水ID
        /// </summary>
		public long mallOrderItemId { get; set; }
        /// <summary>
        /// 销售方式: 普销=0, 酒类=1, 国烟=2, 云烟=3, 销厢=4, 烟草批发=6, 销边=5, 批发=7, 囤货=8, 品牌=9
        /// 没有对应产品接口暂时默认给0
        /// </summary>
		public int managerType { get; set; }
        /// <summary>
        /// 手工优惠金额
        /// </summary>
		public double manualDiscountAmount { get; set; }
        /// <summary>
        /// 手工折扣比率
        /// </summary>
		public decimal manualDiscountRate { get; set; }
        /// <summary>
        /// 主表id
        /// </summary>
		public long masterId { get; set; }
        /// <summary>
        /// 会员卡售价
        /// 原价（pos_order_flow.originalPrice）
        /// </summary>
		public string memberVipPrice { get; set; }
		public string memo { get; set; }
		public string modifyDate { get; set; }
		public string modifyUser { get; set; }
		public string orderDate { get; set; }
		/// <summary>
		/// orgItemId is int while the other item ids are long.
		/// </summary>
		public int orgItemId { get; set; }
        /// <summary>
        /// 原总金额
        /// 未经手工改价等优惠前的金额
        /// </summary>
        public decimal originalAmount { get; set; }
        /// <summary>
        /// 原价.
        /// </summary>
        public decimal originalPrice { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
		public decimal paidAmount { get; set; }
		public long parentId { get; set; }
		public long paymentListId { get; set; }
		public string paymentListNo { get; set; }
        /// <summary>
        /// 返利方案id
        /// </summary>
        public long plusSchemeId { get; set; }
        /// <summary>
        /// 积分
        /// </summary>
		public decimal pointValue { get; set; }
        /// <summary>
        /// 战败价.
        /// 受活动（SCRAP）表TYPE(NONE=0b0000,DISCOUNT=0b0001,COST=0b0010,REDUCE=0b0100)影响
        /// </summary>
        public decimal price { get; set; }
		public string priceVolatile { get; set; }
		public long productId { get; set; }
		public string productName { get; set; }
        /// <summary>
        /// 商品类型:一般=0,烟=1,解零=2,称重=3,其它=4,卡=5
        /// </summary>
		public int productType { get; set; }
        /// <summary>
        /// 毛利
        /// </summary>
		public decimal profitAmount { get; set; }
        /// <summary>
        /// 毛利比率
        /// </summary>
		public double profitRate { get; set; }
        /// <summary>
        /// 折扣原因类型
        /// </summary>
        public string promotion { get; set; }
		/// <summary>
		/// Promotion ids are double here, not long.
		/// </summary>
		public double promotionDetailId { get; set; }
        /// <summary>
        /// 活动优惠信息
        /// </summary>
        public string promotionInfo { get; set; }
        /// <summary>
        /// 促销类型.
        /// </summary>
        public int promotionMode { get; set; }
        /// <summary>
        /// 促销活动订单表Id
        /// </summary>
		public double promotionOrderId { get; set; }
        /// <summary>
        /// 销售量
        /// </summary>
		public decimal quantity { get; set; }
        /// <summary>
        /// 反提版税总额
        /// 反消订单和原始订单都没有了版税。
        /// </summary>
		public decimal reRoyaltyAmount { get; set; }
		public decimal receivableAmount { get; set; }
		public decimal royaltyAmount { get; set; }
        /// <summary>
        /// 价格取价类型:数据外部绑定=0，价位外部绑定=1,手工改价=2,插价最低价=3,插价好价=4,插价特价=5,插价特殊价=6,插价未启用=7
        /// 暂定为0
        /// </summary>
		public int salePriceType { get; set; }
        /// <summary>
        /// 消费税金额
        /// 计算消费税时依据afterDiscountAmount
        /// </summary>
		public decimal saleTaxAmount { get; set; }
        /// <summary>
        /// 消费税率
        /// </summary>
		public double saleTaxRate { get; set; }
		public string shortName { get; set; }
        /// <summary>
        /// 显示序号
        /// </summary>
		public int showNumber { get; set; }
		public long specId { get; set; }
		public string specName { get; set; }
		public long storeId { get; set; }
		public string subNo { get; set; }
		public long supplierId { get; set; }
		public string supplierName { get; set; }
		public long tenantId { get; set; }
		public long unitId { get; set; }
		public string unitName { get; set; }
		public long warehouseId { get; set; }
        /// <summary>
        /// 计价方式: 件=0, 整件金额=1, 小包金额=2, 小包数量=3, 整件数量=4, 零售= 5;
        /// </summary>
        public int weightWay { get; set; }
        /// <summary>
        /// 每件的退货数量
        /// </summary>
        public decimal[] returnQuantitys { get; set; }
	}

    /// <summary>
    /// Helpers for totals over sale order items.
    /// </summary>
    public static class SaleOrderHelper
    {
        /// <summary>
        /// 计算可享受手工促销的金额。
        /// </summary>
        /// <param name="items"></param>
        /// <returns>
        /// 过滤掉手工改价商品，和包含非普通改价优惠类型的商品
        /// </returns>
        public static decimal ComputeNormalPriceAmount(List<PosOrderItem> items)
        {
            // A null or empty list gives zero.
            if (items.IsNullOrEmpty()) return decimal.Zero;
            Decimal num = new Decimal(0);
            items.ForEach(action: delegate (PosOrderItem aItem)
            {
                // Manual-price and gift lines never count toward the amount open to manual
                // promotion.
                if (!aItem.IsManualPrice && !aItem.IsGive)
                {
                    // One shared preferential of a non-normal price type is enough to leave the
                    // whole line out; lines with no shared preferentials count in full.
                    if (aItem.PreferentialShareds.IsNotNullAndEmpty() && aItem.PreferentialShareds.Exists(o => !Promotion.PreferentialHelper.IsNormalPricePreferential(o.PreferentialType)))
                    {
                        // Inside the delegate this return only skips the current item; the loop
                        // goes on.
                        return;
                    }
                    // Adds the line's receivable amount. E.g. lines of 10 and 5, where the 5 line
                    // is manually priced, give 10.
                    num += aItem.Receivableamount;
                }
            });
            return num;
        }
    }

    /// <summary>
    /// Full order plus its order-level preferentials and per-item payment shares, kept together so
    /// they travel as one.
    /// </summary>
    public class SharedEntireOrder : EntireOrder
    {
        /// <summary>
        /// 订单优惠数据
        /// </summary>
        public List<OrderPreferential> OrderPreferentials { get; set; }

        /// <summary>
        /// 订单子项支付数据
        /// </summary>
        public List<OrderItemPay> OrderItemPays { get; set; }
    }
}
