/*
 * Applies an amount-threshold special-price promotion. Affiliated order items are separated out
 * first, and then the scoped lines are tested against the amount threshold. When the threshold is
 * met, each matched line gets an implicit promotion preferential and the whole-promotion type. The
 * attached lines receive a weighted receivable amount, and all the results are merged back into
 * the pending and applied lists.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 满金额特价执行者
    /// </summary>
    public class AmountMetCheaplyBuyPromotionExecutor : ThresholdPromotionExecutorBase
    {
        public override PromotionMode PromotionMode => PromotionMode.AmountMetCheaplyBuy;

        protected override void ApplyThresholdCore(PromotionItem parentPromotionItem, List<PromotionItem> allIncludedPromotionItems, List<PosOrderItem> allPendingOrderItems, List<PosOrderItem> scopedOrderItems, List<PosOrderItem> appliedOrderItems)
        {
            // ExtractAffiliatedOrderItems may replace scopedOrderItems through ref, so the
            // threshold below is measured on the list it leaves. A false result ends the promotion
            // with nothing applied.
            var isOk = ExtractAffiliatedOrderItems(parentPromotionItem, allIncludedPromotionItems, allPendingOrderItems, ref scopedOrderItems, out var affiliatedApplied, out var affiliatedRemaining, out var attatched);
            if (!isOk)
            {
                return;
            }

            // 匹配满金额特价
            MatchAmountThreshold(parentPromotionItem, scopedOrderItems, out var isAmountMeeted, out var matchedAmount, out var matchedOrderItems);

            if (!isAmountMeeted)
            {
                return;
            }

            matchedOrderItems.ForEach(o =>
            {
                AppendImplicitPromotionPreferential(o, parentPromotionItem);
                o.WholePromotionType = PreferentialType;
            });

            ApplyWeightedReceivableAmountDirect(parentPromotionItem, attatched);
            
            SetPreferentialAffiliated(attatched);
            MergeAttatchedResult(allPendingOrderItems, affiliatedApplied, affiliatedRemaining, appliedOrderItems, attatched, matchedOrderItems);
        }

        protected override List<PromotionItem> FindValidThresholdPromotionItems(PromotionScheme scheme)
        {
            return scheme.IncludedItems;
        }
    }
}
