/*
 * Sets matched order items to a special price, spec by spec, once the pending quantity of that
 * spec reaches the row's BuyQuantity. It works on its own copy of the order list. Rows are ordered
 * by the shared sort helper. For each row whose spec meets the threshold, every pending item of
 * that spec is duplicated and repriced, and the original is dropped from the pending copy. Weighed
 * goods may get half the special price. The result pairs the repriced duplicates with whatever is
 * still pending.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Promotion;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 满量特价促销执行器
    /// （“满数量特价”促销执行器）
    /// 处理满特价的逻辑：在满足购买量阈值时把商品的价格变为指定特价
    /// </summary>
    public class QuantityMetSpecialPromotionExecutor : PromotionExecutorBase
    {
        /// <summary>
        /// 促销模式
        /// </summary>
        public override PromotionMode PromotionMode
        {
            get { return PromotionMode.QuantityMetSpecial; }
        }

        /// <summary>
        /// 执行满特价
        /// </summary>
        /// <param name="scheme">促销方案</param>
        /// <param name="orderItems">订单明细</param>
        /// <param name="context">上下文</param>
        /// <returns>促销执行结果</returns>
        protected override PreferentialExecutedResult ExecutePromotionCore(PromotionScheme scheme, IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            var appliedOrderItemsMutated = new List<PosOrderItem>();
            // A new list holding the same item references, so removing items below never changes
            // the caller's list.
            var allPendingOrderItemsMutated = orderItems.Select(o => o).ToList();

            //由于优先级已经无效（在GetEqualizedMatchedPromotionSchemeMap已经判断过优先级无效），所以直接排序，而排序是按照最后下单时间
            foreach (var promotionItem in PromotionApplyHelper.SortPromotionItemCommom(scheme.IncludedItems.OrderBy(o => 1)))
            {
                // Items of this row's spec are copied into a separate list, so the outer list can
                // be changed while this one is walked.
                var allPendingOrderItemsMutatedInner = allPendingOrderItemsMutated.FindAll(o => o.SpecID == promotionItem.SpecId).Select(o => o).ToList();
                // Example: with BuyQuantity 3 and two items of 1 unit each, the total 2 is below
                // 3, so the row is skipped and its items stay pending.
                if (allPendingOrderItemsMutatedInner.CountTotalQuantityNew() < promotionItem.BuyQuantity) continue;

                foreach (var copiedOrderItem in allPendingOrderItemsMutatedInner)
                {
                    // The price change is made on a duplicate; the original item is only removed
                    // from the pending copy.
                    var redisplayOrderItem = OrderItemHelper.DuplicateOrderItem(copiedOrderItem);
                    //处理称重情况下特价计算比较特殊(如果该商品是称重的商品，并且满足当前设置显示单位为斤，那就按半只的价格进行处理)
                    //称重：1为称重,默认为(0,1,2,3)
                    decimal oldPrice = redisplayOrderItem.Price;
                    decimal oldAmount = redisplayOrderItem.Amount;

                    var newPrice = promotionItem.SpecialPrice;
                    // Weighed goods (Weightway 1) shown in the weight display unit get half the
                    // special price after RoundPrice; for example, 20 becomes 10.
                    if (redisplayOrderItem.Weightway == 1 && ShareData.ProductShowInfo.IsCheckShowWeightUnit)
                    {
                        newPrice = (promotionItem.SpecialPrice / 2m).RoundPrice();
                    }

                    redisplayOrderItem.ChangeOrderItemPrice(newPrice, false);

                    // The discount argument is 0 because a special price has no percentage.
                    AppendPromotionPreferential(redisplayOrderItem, oldPrice, oldAmount, promotionItem, 0);
                    appliedOrderItemsMutated.Add(redisplayOrderItem);

                    // Removing the original means a later row with the same spec finds no items
                    // left for it.
                    allPendingOrderItemsMutated.Remove(copiedOrderItem);
                }
            }

            // The remaining items are the pending items that share no id with any repriced
            // duplicate.
            var remainedOrderItems = allPendingOrderItemsMutated.FindNotInOrderItemsById(appliedOrderItemsMutated);

            return new PreferentialExecutedResult
            {
                AppliedOrderItems = appliedOrderItemsMutated,
                RemainingOrderItems = remainedOrderItems
            };
        }
    }
}
