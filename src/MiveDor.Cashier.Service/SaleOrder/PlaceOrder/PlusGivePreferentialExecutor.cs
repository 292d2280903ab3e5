/*
 * Toggles a plus-member gift on one order line. Giving clears existing preferentials, keeps
 * Quantity while copying it into TotalQuantity, zeroes the price, and flags the line with the
 * member's plus scheme. It then recomputes amounts and records the gift reason. Cancelling clears
 * preferentials, restores the sale price and resets the plus flag and scheme ID. The single line
 * is returned as applied in either case.
 */
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// plus 整单赠送
    /// </summary>
    public class PlusGivePreferentialExecutor : PreferentialExecutorBase
    {
        public override PreferentialType PreferentialType => PreferentialType.PlusMemberGive;

        protected override PreferentialExecutedResult ExecutePreferentialCore(IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            Assert.True(orderItems.Count == 1, $"plus赠送传入参数错误，传入的条目不是1个");
            // The give branch reads plusSchemeId from this member, so it needs context.Member to
            // be set.
            QueryMemberModel member = context.Member;
            PosOrderItem orderItem = orderItems.First();

            if (context.IsPlus == true)
            {
                //赠送
                OrderItemHelper.ClearItemAllPreferentials(orderItem);
                // Unlike the manual gift, Quantity is not moved; TotalQuantity is set from it and
                // only the price is zeroed.
                orderItem.TotalQuantity = orderItem.Quantity;
                orderItem.Price = decimal.Zero;
                orderItem.isPlus = true;
                orderItem.plusSchemeId = member.plusSchemeId;

                OrderItemHelper.RenewReceivableAndDiscountAmountsByCurrentPrice(orderItem);

                //添加赠送优惠信息
                AppendPreferential(orderItem, orderItem.Saleprice, orderItem.Totalamount, null, decimal.Zero, context.GiveReason);
            }
            else if (context.IsPlus == false)
            {
                //取消赠送
                OrderItemHelper.ClearItemAllPreferentials(orderItem);
                orderItem.Price = orderItem.Saleprice;
                orderItem.isPlus = false;
                // The scheme ID is reset together with the flag, so no scheme stays attached after
                // cancellation.
                orderItem.plusSchemeId = 0;


                OrderItemHelper.RenewReceivableAndDiscountAmountsByCurrentPrice(orderItem);
            }
            return new PreferentialExecutedResult
            {
                AppliedOrderItems = new List<PosOrderItem> { orderItem },//赠送传入的订单和传出的订单都是一条
                RemainingOrderItems = new List<PosOrderItem>()
            };
        }
    }
}
