/*
 * Toggles a manual whole-order gift on a single order line. Marking the line as given clears its
 * preferentials, moves the sold quantity into the gift quantity and sets the price to zero.
 * Cancelling reverses the quantity move and restores the sale price. Both branches recompute
 * receivable and discount amounts from the current price, and the one line is returned as applied
 * with nothing remaining.
 */
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 整单赠送（与单品赠送区分开，整单赠送的条目最多1个）
    /// </summary>
    public class GivePreferentialExecutor : PreferentialExecutorBase
    {
        public override PreferentialType PreferentialType => PreferentialType.ManualGive;

        protected override PreferentialExecutedResult ExecutePreferentialCore(IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            // Exactly one line is expected, and any other count fails the assertion before the
            // line is touched.
            Assert.True(orderItems.Count == 1, $"赠送传入参数错误，传入的条目不是1个");
            PosOrderItem orderItem = orderItems.First();

            if (context.IsGive == true)
            {
                //赠送
                OrderItemHelper.ClearItemAllPreferentials(orderItem);
                // The quantity is copied into Giftquantity before it is zeroed, so 3 units become
                // Giftquantity 3 and Quantity 0.
                orderItem.Giftquantity = orderItem.Quantity;
                orderItem.Quantity = decimal.Zero;
                orderItem.IsGive = true;
                // With Price at zero, the recompute below works from a zero unit price.
                orderItem.Price = decimal.Zero;

                OrderItemHelper.RenewReceivableAndDiscountAmountsByCurrentPrice(orderItem);

                //添加赠送优惠信息
                AppendPreferential(orderItem, orderItem.Saleprice, orderItem.Totalamount, null, decimal.Zero, context.GiveReason);
            }
            else if (context.IsGive == false)
            {
                //取消赠送
                OrderItemHelper.ClearItemAllPreferentials(orderItem);
                // This mirrors the gift branch: Giftquantity is moved back into Quantity before it
                // is cleared.
                orderItem.Quantity = orderItem.Giftquantity;
                orderItem.Giftquantity = decimal.Zero;
                orderItem.IsGive = false;
                // Saleprice is the reference price the line returns to when the gift is cancelled.
                orderItem.Price = orderItem.Saleprice;


                OrderItemHelper.RenewReceivableAndDiscountAmountsByCurrentPrice(orderItem);
            }
            // Nothing is split off, so the remaining list is always empty.
            return new PreferentialExecutedResult
            {
                //单订单优惠执行器，传入传出都是同一个item
                AppliedOrderItems = new List<PosOrderItem> { orderItem },
                RemainingOrderItems = new List<PosOrderItem>()
            };
        }
    }
}
