/*
 * Order placement settings. Three switches control whether manual discounts are still allowed
 * after promotions or member preferential pricing. Two more set the mode and the rounding rule for
 * the fractional part of the order amount. Holds data only.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.SaleOrder.PlaceOrder
{
    public class PlaceOrderConfig
    {
        /// <summary>
        /// 促销后单品允许折扣
        /// </summary>
        public bool AllowItemDiscountAfterPromotion { get; set; }
        /// <summary>
        /// 促销后整单允许折扣
        /// </summary>
        public bool AllowWholeDiscountAfterPromotion { get; set; }
        /// <summary>
        /// 会员优惠后允许折扣
        /// </summary>
        public bool AllowDiscountAfterVipPreferential { get; set; }
        /// <summary>
        /// 订单金额零头处理方式
        /// </summary>
        public AmountFractionTrimMode FractionTrimMode { get; set; }
        /// <summary>
        /// 订单金额零头处理规则
        /// </summary>
        public RoundingType FractionTrimType { get; set; }
   }
}
