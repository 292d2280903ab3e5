/*
 * Runs a manual single-item preferential, such as a discount or a price change, on exactly one
 * order item. Any earlier manual preferential on that item is removed first, so a new manual
 * action replaces the previous one instead of stacking on it. Removal restores the price from the
 * last remaining record and rebuilds the counters and info strings from the records that are left.
 * Subclasses supply only the pricing step; this class then records whether the final price differs
 * from the raw sale price.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Model.SaleOrder.PlaceOrder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 手动类明细优惠执行器基类（适配订单项优惠、订单优惠）
    /// </summary>
    public abstract class ManualItemPreferentialExecutorBase : PreferentialExecutorBase
    {
        /// <summary>
        /// Asserts a one-item list and a non-null OrderConfig before touching the item.
        /// </summary>
        protected override PreferentialExecutedResult ExecutePreferentialCore(IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            Assert.True(orderItems.Count == 1, "单品打折参数错误，传入的条目不是1个");
            var orderConfig = context.OrderConfig;
            Assert.NotNull(orderConfig, "参数错误，未传入下单配置orderConfig");
            var orderItem = orderItems.First();

            // Passes the config flag AllowItemDiscountAfterPromotion to the helper's check of
            // whether this item may take a manual preferential.
            PreferentialHelper.CheckForManualtemPreferential(orderItem, orderConfig.AllowItemDiscountAfterPromotion, "单品打折或改价");

            // 清空上次独立操作的优惠
            ClearManualItemPreferentialOnDemand(orderItem);

            // Subclass pricing works on the item after any earlier manual preferential has been
            // undone.
            ExecuteManualItemPreferential(orderItem, context);

            // 本次单品改价判定
            orderItem.IsManualPrice = orderItem.Price != orderItem.RawSalePrice;
            // 优惠类型需放最后，以便ClearManualItemPreferentialOnDemand判定
            orderItem.ManualItemPreferentialType = PreferentialType;

            return new PreferentialExecutedResult()
            {
                AppliedOrderItems = new List<PosOrderItem>() { orderItem },
                RemainingOrderItems = new List<PosOrderItem>()
            };
        }

        /// <summary>
        /// 执行手动类明细优惠
        /// </summary>
        /// <param name="orderItem">订单项</param>
        /// <param name="context">优惠执行上下文</param>
        protected abstract void ExecuteManualItemPreferential(PosOrderItem orderItem, PreferentialExecutingContext context);

        /// <summary>
        /// 清除明细上的手动类优惠
        /// </summary>
        /// <param name="orderItem">订单项</param>
        private void ClearManualItemPreferentialOnDemand(PosOrderItem orderItem)
        {
            // Finds the latest record whose type the helper classes as manual-item. If there is
            // none, the item is left untouched.
            var manualDiscountPref = orderItem.PreferentialShareds.LastOrDefault(o => PreferentialHelper.IsManualItemPreferential(o.PreferentialType));
            if (manualDiscountPref != null)
            {
                // 若存在手动折扣优惠项，确保其是最后一项
                Assert.True(orderItem.PreferentialShareds.IndexOf(manualDiscountPref) == orderItem.PreferentialShareds.Count - 1, "优惠错误，手动类优惠不是最后一项优惠");
                orderItem.PreferentialShareds.Remove(manualDiscountPref);

                // 手工改价标记的是最后一次手工改成的价格
                orderItem.IsManualPrice = false;
                // （重新计算金额前）抹掉手工类优惠并重新设置优惠部分优惠属性，避免后续处理中使用该值造成影响
                orderItem.ManualItemPreferentialType = PreferentialType.Invalid;
                orderItem.ManualItemPreferentialValue = 0;

                var lastPref = orderItem.PreferentialShareds.LastOrDefault();
                // Falls back to Saleprice when no records remain. For example, removing the only
                // record restores the item to its sale price.
                var lastPrice = lastPref?.PostPrice ?? orderItem.Saleprice;
                OrderItemHelper.ChangeOrderItemPrice(orderItem, lastPrice, false);

                // Counters and the first type are recomputed from the remaining records rather
                // than decremented, so they match the list exactly.
                orderItem.PreferentialCount = orderItem.PreferentialShareds.Count;
                orderItem.FirstPreferentialType = orderItem.PreferentialShareds.FirstOrDefault()?.PreferentialType ?? PreferentialType.Invalid;
                orderItem.IsPreferential = orderItem.PreferentialShareds.Any();

                // Both strings are rebuilt from empty; typed entries get an empty reason, so any
                // give reason is not carried into Ext1.
                var promotionInfo = "";
                var typedPromotionInfo = "";
                foreach (var pref in orderItem.PreferentialShareds)
                {
                    promotionInfo = PreferentialHelper.AppendQuantizedPromotionInfo(promotionInfo, pref.PromotionInfo);
                    typedPromotionInfo = PreferentialHelper.AppenddTypedPromotionInfo(typedPromotionInfo, pref.PreferentialType, pref.DiscountValue, "");
                }
                orderItem.Promotioninfo = promotionInfo;
                orderItem.Ext1 = typedPromotionInfo;
            }
        }
    }
}
