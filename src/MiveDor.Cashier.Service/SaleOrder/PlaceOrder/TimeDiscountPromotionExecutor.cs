/*
 * Applies a time-of-day discount. The four scope hooks for product, category, brand and global
 * scope all return the same scheme-wide decision. That decision comes from the first row whose
 * start and end times contain the current time. Included rows count only if they have both times.
 * Under the 不参与 scope, the excluded rows are used instead of the included ones. Order items are
 * matched to a row by spec, by category path, or by brand. Under the 不参与 scope the match is
 * inverted and keeps every spec except the row's own.
 */
using MiveDor.Cashier.Infrastructure.Algorithm;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Model.Algorithm;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Model.SaleOrder.PlaceOrder;
using System;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 时段特价促销执行器（“时段特价”促销执行器）
    /// 时段特价单独开来是为了解决时段特价的应用范围，正常的促销在应用时都没有此应用范围
    /// </summary>
    public class TimeDiscountPromotionExecutor : PromotionExecutorBase
    {
        /// <summary>
        /// 促销模式
        /// </summary>
        public override PromotionMode PromotionMode
        {
            get { return PromotionMode.时段特价; }
        }

        /// <summary>
        /// 在按单品应用促销时，决定如何进行计价方式，这里有点特殊，需要按单品的项目里实际的时间进行筛选
        /// 这里这样处理是为了合并分类、品牌、全部的所有分支
        /// </summary>
        /// <param name="promotionItem">促销项目</param>
        /// <param name="scheme">促销方案</param>
        /// <returns>定价决策</returns>
        protected override PricingWayDecision DecideProductScopePricingWay(PromotionItem promotionItem, PromotionScheme scheme)
        {
            // The promotionItem argument is ignored: the decision depends only on the scheme and
            // the current time.
            return FindCurrentDecision(scheme);
        }

        /// <summary>
        /// 在按分类应用促销时，决定如何进行计价方式，这里有点特殊，需要按单品的项目里实际的时间进行筛选
        /// 这里这样处理是为了合并分类、品牌、全部的所有分支
        /// </summary>
        /// <param name="promotionItem">促销项目</param>
        /// <param name="scheme">促销方案</param>
        protected override PricingWayDecision DecideCategoryScopePricingWay(PromotionItem promotionItem, PromotionScheme scheme)
        {
            // Same scheme-wide decision as the product hook; the category row does not affect the
            // result.
            return FindCurrentDecision(scheme);
        }

        /// <summary>
        /// 在按品牌应用促销时，决定如何进行计价方式，这里有点特殊，需要按单品的项目里实际的时间进行筛选
        /// 这里这样处理是为了合并分类、品牌、全部的所有分支
        /// </summary>
        /// <param name="promotionItem">促销项目</param>
        /// <param name="scheme">促销方案</param>
        protected override PricingWayDecision DecideBrandScopePricingWay(PromotionItem promotionItem, PromotionScheme scheme)
        {
            // Same scheme-wide decision; the brand row does not affect the result.
            return FindCurrentDecision(scheme);
        }

        /// <summary>
        /// 在全部应用促销时，决定如何进行计价方式，这里有点特殊，需要按单品的项目里实际的时间进行筛选
        /// 这里这样处理是为了合并分类、品牌、全部的所有分支
        /// </summary>
        /// <param name="promotionItem">促销项目</param>
        /// <param name="scheme">促销方案</param>
        protected override PricingWayDecision DecideGlobalScopePricingWay(PromotionItem promotionItem, PromotionScheme scheme)
        {
            // Same scheme-wide decision; the global row does not affect the result.
            return FindCurrentDecision(scheme);
        }

        /// <summary>
        /// 根据当前时间对时段特价的项目进行筛选，并返回具体项目的时间所定义的时段折扣
        /// </summary>
        /// <param name="scheme">促销方案</param>
        /// <returns>定价决策</returns>
        private static PricingWayDecision FindCurrentDecision(PromotionScheme scheme)
        {
            var items = scheme.IncludedItems;
            // Under the 不参与 scope, the time rows are kept in ExcludedItems, so those rows are
            // searched instead.
            if (scheme.Scope == ProductScope.不参与)
            {
                items = scheme.ExcludedItems;
            }

            // Find returns the first row that matches, so when windows overlap, the row listed
            // earlier sets the discount.
            var matchedItem = items.Find(item =>
            {
                TimeSpan fromTimeSpan, toTimeSpan;
                // A row counts only if both times are present and both parse as TimeSpan after
                // trimming; a row that fails to parse is skipped without an error.
                if (IsTimespanItem(item) && TimeSpan.TryParse(item.ItemStartTime.Trim(), out fromTimeSpan) && TimeSpan.TryParse(item.ItemEndTime.Trim(), out toTimeSpan))
                {
                    var now = DateTime.Now.Date;
                    var fromDateTime = now.Add(fromTimeSpan);
                    // Both times are placed on today's date; for example, "11:00" and "14:00" give
                    // today from 11:00 to 14:00, and both ends are inclusive.
                    var toDateTime = now.Add(toTimeSpan);
                    var currentTime = DateTime.Now;
                    if (currentTime >= fromDateTime && currentTime <= toDateTime)
                    {
                        return true;
                    }
                }

                return false;
            });

            // When no row matches, the decision has CanApplyPreferential set to false.
            if (matchedItem == null) return new PricingWayDecision { CanApplyPreferential = false };

            // The matched row's ItemDiscount becomes a percentage-style discount decision.
            return new PricingWayDecision
            {
                PricingWayCategory = PreferentialPricingWayCategory.Discount,
                PriceOrPercentageDiscount = matchedItem.ItemDiscount
            };
        }

        /// <summary>
        /// 判断促销项是时间折扣项
        /// </summary>
        /// <param name="item">促销项</param>
        /// <returns>时间折扣项，true表示是时间折扣项</returns>
        private static bool IsTimespanItem(PromotionItem item)
        {
            // A row is a time row only if both ItemStartTime and ItemEndTime pass
            // IsNotNullAndEmpty.
            return item.ItemStartTime.IsNotNullAndEmpty() && item.ItemEndTime.IsNotNullAndEmpty();
        }

        /// <summary>
        /// 查找参加促销的促销项目
        /// </summary>
        /// <param name="scheme">促销方案</param>
        /// <returns>有效的促销项目</returns>
        protected override List<PromotionItem> FindIncludedPromotionItems(PromotionScheme scheme)
        {
            //时段的这里特殊处理一下，要进行筛选（默认要当成全部范围来筛选）
            if (scheme.Scope == ProductScope.不参与)
            {
                // Under the 不参与 scope, the excluded rows with both times become the working rows.
                return scheme.ExcludedItems.FindAll(o => IsTimespanItem(o));
            }
            return scheme.IncludedItems.FindAll(o => IsTimespanItem(o));
        }

        /// <summary>
        /// 筛选符合促销项应用范围的订单明细
        /// </summary>
        /// <param name="scopedOrderItems">已按应用范围筛选的订单明细（可能已经预过滤但未最终匹配）</param>
        /// <param name="promotionItem">促销项目</param>
        /// <param name="scheme">促销方案</param>
        /// <returns>符合促销项应用范围的订单明细</returns>
        protected override List<PosOrderItem> FilterScopedOrderItems(List<PosOrderItem> scopedOrderItems, PromotionItem promotionItem, PromotionScheme scheme)
        {
            // The scheme's scope decides how one row is matched to order items.
            switch (scheme.Scope)
            {
                case ProductScope.不参与:
                    // Under the 不参与 scope the row names a spec to leave out, so every order item
                    // of another spec is kept.
                    var matchedNonExcludedItems = new List<PosOrderItem>();
                    foreach (var orderItem  in scopedOrderItems)
                    {
                        if (orderItem.SpecID != promotionItem.SpecId)
                        {
                            matchedNonExcludedItems.Add(orderItem);
                        }
                    }
                    return matchedNonExcludedItems;

                case ProductScope.Category:
                    // For the category scope, order items under the row's category path are kept.
                    return scopedOrderItems.FindCategoryDescendantOrderItems(promotionItem.CategoryPath);

                // The other scopes match on the item's own spec id; a brand time row without a
                // spec keeps all order items of its brand.
                default:
                    if (scheme.Scope == ProductScope.Brand && promotionItem.SpecId <= 0)
                    {
                        return scopedOrderItems;
                    }
                    // In every other case, only order items whose SpecID equals the row's SpecId
                    // are kept.
                    var matchedSpecItems = new List<PosOrderItem>();
                    foreach (var orderItem in scopedOrderItems)
                    {
                        if (orderItem.SpecID == promotionItem.SpecId)
                        {
                            matchedSpecItems.Add(orderItem);
                        }
                    }
                    return matchedSpecItems;
            }
        }
    }
}
