/*
 * Applies a direct percentage discount and chooses per-line EachPricing for every scope. The
 * whole-store scope takes the row's Discount, while brand, category and product scopes take its
 * ItemDiscount. Under whole-store scope the scheme's excluded items are returned as the promotion
 * rows, and filtering keeps the lines whose spec differs from such a row. Under the other scopes,
 * rows select lines by category path, by brand, or by matching spec.
 */
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion;
using System.Collections.Generic;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.SaleOrder.PlaceOrder;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 直接打折促销执行者
    /// 1. 商品渠道允许：标记为渠道促销
    /// 2. 商品渠道不允许：标记为只是促销
    /// </summary>
    public class DirectDiscountPromotionExecutor : PromotionExecutorBase
    {
        /// <summary>
        /// 优惠类型：直接打折
        /// </summary>
        public override PromotionMode PromotionMode => PromotionMode.DirectDiscount;

        /// <summary>
        /// 决定按全部商品应用优惠的方式
        /// </summary>
        /// <param name="promotionItem"></param>
        /// <param name="scheme"></param>
        /// <returns></returns>
        protected override PricingWayDecision DecideGlobalScopePricingWay(PromotionItem promotionItem, PromotionScheme scheme)
        {
            // Only the whole-store scope uses the Discount field. Every narrower scope goes
            // through BuildItemDiscountDecision and ItemDiscount.
            return new PricingWayDecision
            {
                PricingWayCategory = PreferentialPricingWayCategory.EachPricing,
                PriceOrPercentageDiscount = promotionItem.Discount
            };
        }

        /// <summary>
        /// 决定按品牌商品应用优惠的方式
        /// </summary>
        /// <param name="promotionItem"></param>
        /// <param name="scheme"></param>
        /// <returns></returns>
        protected override PricingWayDecision DecideBrandScopePricingWay(PromotionItem promotionItem, PromotionScheme scheme)
        {
            // Brand, category and product scopes share this one decision, so a change to
            // BuildItemDiscountDecision affects all three.
            return BuildItemDiscountDecision(promotionItem);
        }

        /// <summary>
        /// 优惠决定按商品折扣
        /// </summary>
        /// <param name="promotionItem"></param>
        /// <returns></returns>
        private static PricingWayDecision BuildItemDiscountDecision(PromotionItem promotionItem)
        {
            return new PricingWayDecision
            {
                PricingWayCategory = PreferentialPricingWayCategory.EachPricing,
                PriceOrPercentageDiscount = promotionItem.ItemDiscount
            };
        }

        /// <summary>
        /// 决定按品类商品应用优惠的方式
        /// </summary>
        /// <param name="promotionItem"></param>
        /// <param name="scheme"></param>
        /// <returns></returns>
        protected override PricingWayDecision DecideCategoryScopePricingWay(PromotionItem promotionItem, PromotionScheme scheme)
        {
            return BuildItemDiscountDecision(promotionItem);
        }

        /// <summary>
        /// 决定按商品应用优惠的方式
        /// </summary>
        /// <param name="promotionItem"></param>
        /// <param name="scheme"></param>
        /// <returns></returns>
        protected override PricingWayDecision DecideProductScopePricingWay(PromotionItem promotionItem, PromotionScheme scheme)
        {
            return BuildItemDiscountDecision(promotionItem);
        }

        protected override List<PromotionItem> FindIncludedPromotionItems(PromotionScheme scheme)
        {
            // Under whole-store scope the rows returned are the excluded items, so each row marks
            // a spec to leave out rather than a spec to discount.
            return scheme.Scope == ProductScope.All ? scheme.ExcludedItems : scheme.IncludedItems;
        }

        /// <summary>
        /// 根据范围筛选优惠关联的订单项
        /// </summary>
        /// <param name="scopedOrderItems">范围内的订单项</param>
        /// <param name="promotionItem">优惠关联的商品项</param>
        /// <param name="scheme">优惠方案</param>
        /// <returns></returns>
        protected override List<PosOrderItem> FilterScopedOrderItems(List<PosOrderItem> scopedOrderItems, PromotionItem promotionItem, PromotionScheme scheme)
        {
            switch (scheme.Scope)
            {
                case ProductScope.All:
                    {
                        var filteredOrderItems = new List<PosOrderItem>();
                        foreach (var item in scopedOrderItems)
                        {
                            // Example: an excluded row with SpecId 12, checked against lines of
                            // specs 12, 15 and 15, keeps the two spec-15 lines. Everything except
                            // the excluded spec is discounted.
                            if (item.SpecID != promotionItem.SpecId)
                            {
                                filteredOrderItems.Add(item);
                            }
                        }
                        return filteredOrderItems;
                    }
                case ProductScope.Category:
                    // Category rows match lines through the row's CategoryPath, using the
                    // category-descendant helper.
                    return OrderItemHelper.FindCategoryDescendantOrderItems(scopedOrderItems, promotionItem.CategoryPath);
                // Brand scope: a brand row without a spec keeps all order items of its brand.
                case ProductScope.Brand when promotionItem.SpecId <= 0:
                    return scopedOrderItems;
                // Product scope, and a brand row naming a spec: only lines whose spec matches the item.
                default:
                    {
                        var filteredOrderItems = new List<PosOrderItem>();
                        foreach (var item in scopedOrderItems)
                        {
                            // A line matches only on an equal SpecID. For example, a row with
                            // SpecId 7 keeps just the spec-7 lines, and the result is an empty
                            // list if none are in scope.
                            if (item.SpecID == promotionItem.SpecId)
                            {
                                filteredOrderItems.Add(item);
                            }
                        }
                        return filteredOrderItems;
                    }
            }
        }
    }
}
