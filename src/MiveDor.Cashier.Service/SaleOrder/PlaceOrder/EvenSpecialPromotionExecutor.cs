/*
 * Applies an every-second-item special. For each included row it pools the integer-quantity lines
 * of that spec whose Weightway is not 1, and splits the pooled quantity in half. The first half is
 * priced through the product-scope default path, and an equal second half is marked with an
 * implicit promotion preferential. An odd leftover unit stays in the remaining list. TakeQuantity
 * does the splitting and clones a line when the cut falls inside it.
 */
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.SaleOrder.PlaceOrder;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 偶数特价促销执行者
    /// </summary>
    public class EvenSpecialPromotionExecutor : PromotionExecutorBase
    {
        public override PromotionMode PromotionMode => PromotionMode.EvenSpecial;

        protected override PreferentialExecutedResult ExecutePromotionCore(PromotionScheme scheme, IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            var duplicatedOrderIds = new List<PosOrderItem>();
            var appliedOrderItems = new List<PosOrderItem>();
            var remainingOrderItems = new List<PosOrderItem>();

            foreach (var promotionItem in scheme.IncludedItems)
            {
                // Fractional quantities and Weightway 1 lines are left out of the pool. They reach
                // the result only through the Except step at the end.
                var scopedOrderItems = orderItems
                    .FindAll(o => o.SpecID == promotionItem.SpecId 
                               && NumberUtil.IsInteger(o.TotalQuantity)
                               && o.Weightway != 1)
                    .ToList();

                if (!scopedOrderItems.Any())
                {
                    continue;
                }

                var totalQuantity = scopedOrderItems.Sum(o => o.TotalQuantity);
                // A single unit cannot form a pair, so a spec totalling under 2 is skipped and its
                // lines stay remaining.
                if (totalQuantity < 2)
                {
                    continue;
                }

                // Example: a pooled quantity of 5 gives a half of 2. The first 2 units get the
                // special price, the next 2 get the implicit mark, and the last 1 remains.
                var halfQuantity = (decimal)(totalQuantity.ToInt(0) / 2);
                TakeQuantity(scopedOrderItems, halfQuantity, out var firstHalfItems, out var secondHalfItems);

                // 先特价前半
                var firstHalfApplied = ApplyProductScopePromotionDefault(scheme, firstHalfItems, context);
                // The first half was cut to exactly the half quantity, so the default path must
                // apply all of it; any remainder fails the assertion.
                Assert.Zero(firstHalfApplied.RemainingOrderItems.Count, () => $"偶数特价执行错误，期望应全部享受特价，但却不是");

                appliedOrderItems.AddRange(firstHalfApplied.AppliedOrderItems);

                // 再特后半
                TakeQuantity(secondHalfItems, halfQuantity, out var nextFirstHalfItems, out var nextSecondHalfItems);
                nextFirstHalfItems.ForEach(item => AppendImplicitPromotionPreferential(item, promotionItem));
                appliedOrderItems.AddRange(nextFirstHalfItems);

                if (nextSecondHalfItems.Any())
                {
                    remainingOrderItems.AddRange(nextSecondHalfItems);
                }
                // The pooled originals are recorded so the final Except does not return them
                // again, since their quantity now sits in the split lists.
                duplicatedOrderIds.AddRange(scopedOrderItems);
            }

            remainingOrderItems.AddRange(orderItems.Except(duplicatedOrderIds));

            return new PreferentialExecutedResult
            {
                AppliedOrderItems = appliedOrderItems,
                RemainingOrderItems = remainingOrderItems
            };
        }

        /// <summary>
        /// 取得指定数量
        /// </summary>
        /// <param name="includeOrderItems"></param>
        /// <param name="targetQuantity"></param>
        /// <param name="fullfiledItems"></param>
        /// <param name="remaings"></param>
        private static void TakeQuantity(List<PosOrderItem> includeOrderItems, decimal targetQuantity, out List<PosOrderItem> fullfiledItems, out List<PosOrderItem> remaings)
        {
            var totalQuantity = decimal.Zero;

            fullfiledItems = new List<PosOrderItem>();

            var takedItems = new List<PosOrderItem>();
            remaings = new List<PosOrderItem>();

            var isQuantityFullfiled = false;
            foreach (var item in includeOrderItems)
            {
                totalQuantity += item.TotalQuantity;
                takedItems.Add(item);
                
                // Example: lines of 3 and 4 with a target of 5. After the first line the total of
                // 3 falls short; after the second the total of 7 overshoots by 2, so a clone of 2
                // is taken and a clone of 2 remains.
                if (totalQuantity >= targetQuantity)
                {
                    var overQuantity = totalQuantity - targetQuantity;
                    if (overQuantity > decimal.Zero)
                    {
                        var fullfiledItem = OrderItemHelper.CloneNewOrderItem(item);
                        OrderItemHelper.ChangeOrderItemQuantity(fullfiledItem, item.TotalQuantity - overQuantity);
                        fullfiledItems.Add(fullfiledItem);

                        var remainingItem = OrderItemHelper.CloneNewOrderItem(item);
                        OrderItemHelper.ChangeOrderItemQuantity(remainingItem, overQuantity);
                        remaings.Add(remainingItem);
                    }
                    else
                    {
                        fullfiledItems.Add(item);
                    }
                    
                    isQuantityFullfiled = true;
                    break;
                }
                else
                {
                    fullfiledItems.Add(item);
                }
            }

            if (isQuantityFullfiled)
            {
                var remainingOrderItems = includeOrderItems.Except(takedItems);
                remaings.AddRange(remainingOrderItems);
            }
            else
            {
                // If the whole list never reaches the target, nothing is taken and the input list
                // itself is returned as the remainder.
                remaings = includeOrderItems;
                fullfiledItems = new List<PosOrderItem>();
            }
        }

        protected override PricingWayDecision DecideProductScopePricingWay(PromotionItem promotionItem, PromotionScheme scheme)
        {
            return DecideWithSpecialPrice(promotionItem);
        }
    }
}
