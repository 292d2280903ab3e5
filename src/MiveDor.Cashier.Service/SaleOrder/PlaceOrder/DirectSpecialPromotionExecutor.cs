/*
 * Applies a direct special price. Execution is overridden so that only the base product-scope
 * default path runs, whatever scope the scheme declares. Each product row's decision is built from
 * its special price.
 */
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion;
using System.Collections.Generic;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.SaleOrder.PlaceOrder;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 直接特价促销执行者
    /// 商品渠道允许：标记为渠道促销
    /// 商品渠道不允许：标记为只是促销
    /// </summary>
    public class DirectSpecialPromotionExecutor : PromotionExecutorBase
    {
        /// <summary>
        /// 优惠类型：直接特价
        /// </summary>
        public override PromotionMode PromotionMode => PromotionMode.DirectSpecial;
        
        /// <summary>
        /// 执行自定义优惠方案
        /// </summary>
        /// <param name="context"></param>
        /// <param name="scheme"></param>
        /// <param name="orderItems"></param>
        /// <returns></returns>
        protected override PreferentialExecutedResult ExecutePromotionCore(PromotionScheme scheme, IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            return ApplyProductScopePromotionDefault(scheme, orderItems, context);
        }

        /// <summary>
        /// 决定按商品应用优惠的方式
        /// </summary>
        /// <param name="promotionItem"></param>
        /// <param name="scheme"></param>
        /// <returns></returns>
        protected override PricingWayDecision DecideProductScopePricingWay(PromotionItem promotionItem, PromotionScheme scheme)
        {
            // Supplies the product-scope decision from the row's special price via
            // DecideWithSpecialPrice. No other scope decision is overridden here.
            return DecideWithSpecialPrice(promotionItem);
        }
    }
}
