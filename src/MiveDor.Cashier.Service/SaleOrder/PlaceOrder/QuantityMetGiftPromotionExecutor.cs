/*
 * Handles the quantity-met gift promotion. It first separates the affiliated order items from the
 * scope; this may narrow the scope. The quantity threshold is then checked on what is left.
 * Matched items are marked with this executor's preferential type. The gift items get weighted
 * receivable amounts and are flagged as affiliated. All groups are then merged back into the
 * pending and applied lists.
 */
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Promotion;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 满量赠促销执行器
    /// （“满数量赠送”促销执行器）
    /// </summary>
    public class QuantityMetGiftPromotionExecutor : ThresholdPromotionExecutorBase
    {
        /// <summary>
        /// 促销模式
        /// </summary>
        public override PromotionMode PromotionMode
        {
            get { return PromotionMode.QuantityMetGift; }
        }

        /// <summary>
        /// 应用阈值促销
        /// </summary>
        /// <param name="parentPromotionItem">父促销项目</param>
        /// <param name="allIncludedPromotionItems">所有参与促销的商品</param>
        /// <param name="allPendingOrderItems">所有待打折明细信息</param>
        /// <param name="scopedOrderItems">相应范围的订单明细</param>
        /// <param name="appliedOrderItems">应用促销商品</param>
        protected override void ApplyThresholdCore(PromotionItem parentPromotionItem, List<PromotionItem> allIncludedPromotionItems, List<PosOrderItem> allPendingOrderItems,
          List<PosOrderItem> scopedOrderItems, List<PosOrderItem> appliedOrderItems)
        {
            List<PosOrderItem> whiteDishItems, redDishItems, subsidyItems;
            // ExtractAffiliatedOrderItems may replace scopedOrderItems through ref and fills the
            // three groups; when it returns false, no list is changed here.
            if (!ExtractAffiliatedOrderItems(parentPromotionItem, allIncludedPromotionItems, allPendingOrderItems, ref scopedOrderItems,
              out whiteDishItems, out redDishItems, out subsidyItems)) return;

            bool match; decimal count; List<PosOrderItem> matchedItems;
            // The threshold is checked against the scope that may have been narrowed, not the
            // scope passed in.
            MatchQuantityThreshold(parentPromotionItem, scopedOrderItems, out match, out count, out matchedItems);
            if (!match) return;
            // Each matched item gets an implicit preferential record and has its whole-promotion
            // type set to this executor's PreferentialType.
            matchedItems.ForEach(o =>
            {
                AppendImplicitPromotionPreferential(o, parentPromotionItem);
                //会员赠菜
                o.WholePromotionType = PreferentialType;
            });

            //赠菜的应收额要是0，由于阈值促销不应该与其它促销（除了9158计算器）一起打折，所以这里进行重新计算没问题
            ApplyWeightedReceivableAmountDirect(parentPromotionItem, subsidyItems);
            // Receivable amounts for the subsidy items are set first, and only then are the items
            // flagged as affiliated.
            SetPreferentialAffiliated(subsidyItems);

            // The inherited merge helper gets the pending list, the white, red and subsidy groups,
            // the applied list and the matched items, and updates both lists.
            MergeAttatchedResult(allPendingOrderItems, whiteDishItems, redDishItems, appliedOrderItems, subsidyItems, matchedItems);
        }

        /// <summary>
        /// 查找有效的参加满量赠促销的商品
        /// </summary>
        /// <param name="scheme">促销方案</param>
        /// <returns>有效的促销项目</returns>
        protected override List<PromotionItem> FindValidThresholdPromotionItems(PromotionScheme scheme)
        {
            // Every included row is returned; the extract and threshold steps do the filtering.
            return scheme.IncludedItems;
        }
    }
}
