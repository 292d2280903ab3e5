/*
 * Applies an amount-threshold money-off promotion. Once the scoped lines meet a threshold, the
 * reduction is spread over the matched lines by weighted receivable amount. Those lines then move
 * from the pending list to the applied list, so no later promotion reuses them.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 满金额减执行者
    /// </summary>
    public class AmountMetMoneyOffPromotionExecutor : ThresholdPromotionExecutorBase
    {
        public override PromotionMode PromotionMode => PromotionMode.AmountMetMoneyOff;
        
        protected override void ApplyThresholdCore(PromotionItem promotionItem, List<PromotionItem> allIncludedPromotionItems, List<PosOrderItem> allPendingOrderItems, List<PosOrderItem> scopedOrderItems, List<PosOrderItem> appliedOrderItems)
        {
            // 匹配满金额减满足的门槛（存在多个门槛）
            MatchAmountThreshold(promotionItem, scopedOrderItems, out var isAmountMeeted, out var matchedAmount, out var matchedOrderItems);

            if (!isAmountMeeted)
            {
                return;
            }

            ApplyWeightedReceivableAmountReduced(promotionItem, matchedAmount, matchedOrderItems);
            appliedOrderItems.AddRange(matchedOrderItems);
            OrderItemHelper.RemoveRangeById(allPendingOrderItems, matchedOrderItems);
        }

        protected override List<PromotionItem> FindValidThresholdPromotionItems(PromotionScheme scheme)
        {
            // Rows without a positive buy amount and a positive reduce amount are dropped. For
            // example, BuyAmount 100 with ReduceAmount 0 never becomes a threshold.
            return scheme.IncludedItems.FindAll(o => o.BuyAmount > decimal.Zero && o.ReduceAmount > decimal.Zero);
        }
    }
}
