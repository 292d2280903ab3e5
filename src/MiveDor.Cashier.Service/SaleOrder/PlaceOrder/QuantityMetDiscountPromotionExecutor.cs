/*
 * Applies a percentage discount to order items once a quantity threshold is met. The inherited
 * threshold check chooses the matched items from the scoped list. Member-preferential items keep
 * their price and only get an implicit preferential record. Every other matched item is repriced
 * and gets a preferential record that compares its old and new values. Matched items then move
 * from the pending list to the applied list.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Promotion;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 满量折促销执行器
    /// （“满数量打折”促销执行器）
    /// 满足购买量阈值时打指定折扣的促销执行器
    /// </summary>
    public class QuantityMetDiscountPromotionExecutor : ThresholdPromotionExecutorBase
    {
        /// <summary>
        /// 促销模式
        /// </summary>
        public override PromotionMode PromotionMode
        {
            get { return PromotionMode.QuantityMetDiscount; }
        }

        /// <summary>
        /// 应用阈值促销
        /// </summary>
        /// <param name="promotionItem">促销项</param>
        /// <param name="allIncludedPromotionItems">所有参与促销的商品</param>
        /// <param name="allPendingOrderItems">所有待打折明细信息</param>
        /// <param name="scopedOrderItems">相应范围的订单明细</param>
        /// <param name="appliedOrderItems">应用促销商品</param>
        protected override void ApplyThresholdCore(PromotionItem promotionItem, List<PromotionItem> allIncludedPromotionItems, List<PosOrderItem> allPendingOrderItems, List<PosOrderItem> scopedOrderItems,
          List<PosOrderItem> appliedOrderItems)
        {
            bool match; decimal matchCount; List<PosOrderItem> matchedOrderItems;
            // MatchQuantityThreshold is an inherited helper: it reports whether the scoped items
            // meet this row's threshold and which items the promotion uses.
            MatchQuantityThreshold(promotionItem, scopedOrderItems, out match, out matchCount, out matchedOrderItems);
            // Below the threshold nothing changes: prices stay the same, and neither list gains or
            // loses items.
            if (!match) return;
            foreach (var matchOrderItem in matchedOrderItems)
            {
                // Member-priced items are not repriced; they only get an implicit preferential
                // record, but they still move to the applied list below.
                if (matchOrderItem.IsMemberPreferential())
                {
                    //会员特价
                    AppendImplicitPromotionPreferential(matchOrderItem, promotionItem);
                }
                else
                {
                    //非会员特价
                    var oldPrice = matchOrderItem.Price;
                    // Old price and amount are read before the price changes so the preferential
                    // record can show the difference.
                    var oldAmount = matchOrderItem.Amount;
                    var discount = promotionItem.ItemDiscount;
                    // ItemDiscount is a percentage value: the record below gets discount / 100m,
                    // so 80 becomes 0.8.
                    var newPrice = PriceHelper.ComputeDiscountedPrice(oldPrice, discount);

                    matchOrderItem.ChangeOrderItemPrice(newPrice, false);
                    AppendPromotionPreferential(matchOrderItem, oldPrice, oldAmount, promotionItem, discount / 100m);
                }
            }

            // Items move to the applied list and are removed from the pending list by id, not by
            // reference.
            appliedOrderItems.AddRange(matchedOrderItems);
            allPendingOrderItems.RemoveRangeById(matchedOrderItems);
        }

        /// <summary>
        /// 查找有效的参加满量折促销的商品
        /// </summary>
        /// <param name="scheme">促销方案</param>
        /// <returns>有效的促销项目</returns>
        protected override List<PromotionItem> FindValidThresholdPromotionItems(PromotionScheme scheme)
        {
            // A row is valid only if both BuyQuantity and ItemDiscount are positive; rows with a
            // zero or negative value are dropped here.
            return scheme.IncludedItems.FindAll(o => o.BuyQuantity > 0 && o.ItemDiscount > 0);
        }
    }
}
