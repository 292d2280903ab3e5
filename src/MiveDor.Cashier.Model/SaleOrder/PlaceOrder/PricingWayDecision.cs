/*
 * Result of choosing how to price an item; a new instance allows preferential pricing until
 * CanApplyPreferential is set to false.
 */
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.SaleOrder.PlaceOrder
{
    public class PricingWayDecision
    {
        /// <summary>
        /// 是否能应用优惠
        /// </summary>
        public bool CanApplyPreferential { get; set; } = true;

        /// <summary>
        /// 定价分类
        /// </summary>
        public PreferentialPricingWayCategory PricingWayCategory { get; set; }

        /// <summary>
        /// 折扣
        /// <para>可能是单价也可能是整数百分比</para>
        /// </summary>
        public decimal PriceOrPercentageDiscount { get; set; }
    }
}
