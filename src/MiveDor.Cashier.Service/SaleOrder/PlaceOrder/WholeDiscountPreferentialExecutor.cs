/*
 * Applies a whole-order percentage discount to every item's unit price, where WholeDiscountValue
 * 88 means 88%. Items whose price does not change are skipped. Earlier preferentials are not
 * cleared here, so the discount stacks on top of them.
 */
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Promotion;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 整单折扣优惠执行器
    /// </summary>
    public class WholeDiscountPreferentialExecutor : PreferentialExecutorBase
    {
        public override PreferentialType PreferentialType => PreferentialType.WholeDiscount;

        protected override PreferentialExecutedResult ExecutePreferentialCore(IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            // Converts to a fraction for storage and records, for example 88 becomes 0.88; the
            // pricing helper receives the integer value.
            var discountRate = ((decimal)context.WholeDiscountValue) / 100;
            foreach (var orderItem in orderItems)
            {
                var preOrderItemPrice = orderItem.Price;
                var preOrderItemAmount = orderItem.Amount;

                var itemPrice = PriceHelper.ComputeDiscountedPrice(orderItem.Price, context.WholeDiscountValue);
                // An item whose price ComputeDiscountedPrice leaves unchanged is left with no
                // preferential markers.
                if (itemPrice == preOrderItemPrice)
                {
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.Debug(string.Format("应用整单折扣优惠，由于{0}折扣前后价格一样，实际不享受优惠，当前价格为：{1}", OrderItemHelper.GetLogTag(orderItem), preOrderItemPrice));
                    }
                    continue;
                }

                // 修改价格，重新计算金额
                OrderItemHelper.ChangeOrderItemPrice(orderItem, itemPrice, false);

                // 通用优惠参数
                orderItem.ManualWholePreferentialType = PreferentialType;
                orderItem.ManualWholePreferentialValue = discountRate;
                AppendPreferential(orderItem, preOrderItemPrice, preOrderItemAmount, null, discountRate);
            }

            // Every input item is reported as applied, including skipped ones.
            return new PreferentialExecutedResult()
            {
                AppliedOrderItems = orderItems.ToList(),
                RemainingOrderItems = new List<PosOrderItem>()
            };
        }
    }
}
