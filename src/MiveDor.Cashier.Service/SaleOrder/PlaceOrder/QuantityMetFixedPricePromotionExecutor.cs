/*
 * Sells a fixed number of units from a set of product specs for one special price, as many times
 * as the pending items allow. The main row is the threshold row, which has no spec. The spec rows
 * of the scheme decide which pending items take part. The items are ordered by SortByWorth, and
 * each round fills a quota of BuyQuantity units, splitting an item when only part of it is needed.
 * The special price is then shared across that round's pieces by weight, and the remainders go
 * back into play for the next round.
 */
using MiveDor.Cashier.Infrastructure.Algorithm;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Model.Algorithm;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Common.Converter;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Promotion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 满量固定价促销执行器（“满数量优惠”促销执行器）
    /// </summary>
    public class QuantityMetFixedPricePromotionExecutor : ThresholdPromotionExecutorBase
    {
        /// <summary>
        /// 促销模式
        /// </summary>
        public override PromotionMode PromotionMode
        {
            get { return PromotionMode.QuantityMetFixedPrice; }
        }

        /// <summary>
        /// 应用阈值促销
        /// </summary>
        /// <param name="mainPromotionItem">主促销项</param>
        /// <param name="allIncludedPromotionItems">所有参与促销的商品</param>
        /// <param name="allPendingOrderItems">所有待打折明细信息</param>
        /// <param name="candidateItems">候选商品</param>
        /// <param name="appliedOrderItems">应用的商品</param>
        protected override void ApplyThresholdCore(PromotionItem mainPromotionItem, List<PromotionItem> allIncludedPromotionItems, List<PosOrderItem> allPendingOrderItems,
          List<PosOrderItem> candidateItems, List<PosOrderItem> appliedOrderItems)
        {
            //菜单的满量固定价阈值的促销项只有规格，不会直接配置满0件
            if (mainPromotionItem.SpecId > 0) return;

            // The main row must carry both a positive BuyQuantity and a positive SpecialPrice, or
            // no round takes place.
            var specialPrice = mainPromotionItem.SpecialPrice;
            if (mainPromotionItem.BuyQuantity <= 0 || specialPrice <= 0) return;
            // Only rows with a spec say which products take part; the main row itself has no spec.
            var productPromotionItems = allIncludedPromotionItems.FindAll(o => o.SpecId > 0);
            var scopedProductOrderItems = allPendingOrderItems.FindAll(o => productPromotionItems.Exists(p => p.SpecId == o.SpecID));
            // Rounds always take items in the order that SortByWorth returns.
            var sortedScopedOrderItems = OrderItemHelper.SortByWorth(scopedProductOrderItems);
            // A new round starts while the whole units left can still cover one full quota, so
            // items that are left over stay pending.
            while (sortedScopedOrderItems.GetIntegralCount() >= mainPromotionItem.BuyQuantity)
            {
                //参加促销数量
                var quota = mainPromotionItem.BuyQuantity.ToInt();
                //商品分摊的数量
                var appliedScopedOrderItems = new List<PosOrderItem>();
                //商品分摊的数量剩余的数据
                var remainedScopedOrderItems = new List<PosOrderItem>();
                // toRemoveOrderItems holds the original items that were consumed, whether taken
                // whole or split, so they can be removed by id.
                var toRemoveOrderItems = new List<PosOrderItem>();
                var hasCompletePromoted = false;
                foreach (var scopedOrderItem in sortedScopedOrderItems)
                {
                    var scopedOrderItemCount = scopedOrderItem.GetIntegralCount();
                    // Example with BuyQuantity 3 and two items of 2 units each: the first item
                    // gives 2 and leaves a quota of 1; the second gives 1 and is split into 1 and
                    // 1.
                    var appliedCount = Math.Min(scopedOrderItemCount, quota).ToInt();
                    if (appliedCount == scopedOrderItemCount)
                    {
                        // The whole item is needed, so the item itself goes into the round without
                        // being split.
                        appliedScopedOrderItems.Add(scopedOrderItem);
                        toRemoveOrderItems.Add(scopedOrderItem);
                    }
                    else if (appliedCount < scopedOrderItemCount)
                    {
                        PosOrderItem appliedOrderItem, remainedOrderItem;
                        // SplitIntoTwo gives one piece of appliedCount units for this round and
                        // one piece with the rest.
                        OrderItemHelper.SplitIntoTwo(scopedOrderItem, appliedCount, out appliedOrderItem, out remainedOrderItem);
                        appliedScopedOrderItems.Add(appliedOrderItem);
                        remainedScopedOrderItems.Add(remainedOrderItem);
                        toRemoveOrderItems.Add(scopedOrderItem);
                    }

                    quota -= appliedCount;
                    // Once the quota reaches zero the round is complete, and the items after this
                    // one are not touched.
                    if (quota <= 0)
                    {
                        hasCompletePromoted = true;
                        break;
                    }
                }

                if (hasCompletePromoted)
                {
                    // Weights come from ToWeightedItemsOriginalAmountBased, and the special price
                    // is split at two decimal places.
                    var weightedItems = appliedScopedOrderItems.ToWeightedItemsOriginalAmountBased();
                    //精度坚持按0.01分摊，因为分辨率似乎是0.01元，分摊结果也表明是正确的，故不要别的特殊处理
                    var sharedWeightedItems = WeightedSharer.Share(specialPrice, weightedItems, 2);
                    foreach (var appliedItem in appliedScopedOrderItems)
                    {
                        // Shares are matched to pieces by the string form of the item id, and the
                        // assertion requires a share for every piece.
                        var shared = sharedWeightedItems.Find(o => o.Id == appliedItem.Id.ToString());
                        Assert.NotNull(shared, "数据错误，分摊项缺失，不应出现此情况，请检查代码逻辑");

                        var appliedItemOldPrice = appliedItem.Price;
                        var appliedItemOldAmount = appliedItem.Amount;
                        // Each piece's receivable amount becomes its share of the special price,
                        // so the shares of one round add up to SpecialPrice.
                        appliedItem.ChangeOrderItemReceivableAmount(shared.AssignedValue, false);
                        // The discount argument is 0 because a fixed price has no percentage.
                        AppendPromotionPreferential(appliedItem, appliedItemOldPrice, appliedItemOldAmount, mainPromotionItem, 0m);
                    }

                    appliedOrderItems.AddRange(appliedScopedOrderItems);
                    //从allPendingOrderItems剔除已使用的订单明细
                    allPendingOrderItems.RemoveRangeById(toRemoveOrderItems);
                    // Remainder pieces replace their split originals in the pending list.
                    allPendingOrderItems.AddRange(remainedScopedOrderItems);

                    //从sortedScopedOrderItems剔除已使用的订单明细
                    sortedScopedOrderItems.RemoveRangeById(toRemoveOrderItems);
                    //把未使用部分插入到最前面来
                    sortedScopedOrderItems.InsertRange(0, remainedScopedOrderItems);
                }
            }
        }

        /// <summary>
        /// 查找有效的参加满量固定价的阈值项目
        /// </summary>
        /// <param name="scheme">促销方案</param>
        /// <returns>有效的阈值项目</returns>
        protected override List<PromotionItem> FindValidThresholdPromotionItems(PromotionScheme scheme)
        {
            // All included rows are returned unfiltered; ApplyThresholdCore checks the main row
            // itself.
            return scheme.IncludedItems;
        }
    }
}
