/*
 * Takes a fixed amount off matched order items once a quantity threshold is met. After the
 * inherited threshold check, a weighted helper given the matched count sets each item's receivable
 * amount. Matched items then move from the pending list to the applied list.
 */
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Promotion;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 满量减促销执行器
    /// （“满数量减金额”促销执行器）
    /// 满足购买量阈值时减指定金额的促销处理器
    /// </summary>
    public class QuantityMetMoneyOffPromotionExecutor : ThresholdPromotionExecutorBase
    {
        /// <summary>
        /// 促销模式
        /// </summary>
        public override PromotionMode PromotionMode
        {
            get { return PromotionMode.QuantityMetMoneyOff; }
        }

        /// <summary>
        /// 应用阈值促销
        /// </summary>
        /// <param name="promotionItem">促销项</param>
        /// <param name="allIncludedPromotionItems">所有参与促销的商品</param>
        /// <param name="allPendingOrderItems">所有待打折明细信息</param>
        /// <param name="scopedOrderItems">相应范围的订单明细</param>
        /// <param name="appliedOrderItems">应用促销商品</param>
        protected override void ApplyThresholdCore(PromotionItem promotionItem, List<PromotionItem> allIncludedPromotionItems, List<PosOrderItem> allPendingOrderItems,
          List<PosOrderItem> scopedOrderItems, List<PosOrderItem> appliedOrderItems)
        {
            bool match; decimal matchCount; List<PosOrderItem> matchedOrderItems;
            // The inherited check also gives matchCount, which the reduction helper below uses.
            MatchQuantityThreshold(promotionItem, scopedOrderItems, out match, out matchCount, out matchedOrderItems);
            // If the threshold is not met, no amounts or lists change.
            if (!match) return;

            //算出各菜品应收金额
            ApplyWeightedReceivableAmountReduced(promotionItem, matchCount, matchedOrderItems);
            // Items are added to the applied list and removed from the pending list by id.
            appliedOrderItems.AddRange(matchedOrderItems);
            allPendingOrderItems.RemoveRangeById(matchedOrderItems);
        }

        /// <summary>
        /// 查找有效的参加满量减促销的商品
        /// </summary>
        /// <param name="scheme">促销方案</param>
        /// <returns>有效的促销项目</returns>
        protected override List<PromotionItem> FindValidThresholdPromotionItems(PromotionScheme scheme)
        {
            // A row is valid only if BuyQuantity and ReduceAmount are both positive.
            return scheme.IncludedItems.FindAll(o => o.BuyQuantity > 0 && o.ReduceAmount > 0);
        }
    }
}
