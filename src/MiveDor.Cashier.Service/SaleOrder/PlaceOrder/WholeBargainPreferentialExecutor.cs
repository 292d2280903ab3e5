/*
 * Sets the order's items to a negotiated total receivable. After clearing all preferentials from
 * every item, it shares WholePreferentialValue across items with a positive amount, in proportion
 * to each item's total amount. Each share becomes that item's amount, receivable amount and
 * derived unit price. A preferential is recorded on any item whose amount changed.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.Promotion;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 整单议价优惠执行器
    /// </summary>
    public class WholeBargainPreferentialExecutor : PreferentialExecutorBase
    {
        public override PreferentialType PreferentialType => PreferentialType.WholeBargain;

        protected override PreferentialExecutedResult ExecutePreferentialCore(IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            // Used as the new total receivable for the valid items, not as an amount to subtract.
            var receivableShareAmount = context.WholePreferentialValue;
            var orderItemsTotalAmount = orderItems.Sum(o => o.Totalamount);
            // Checks the total of every item before filtering; the divisor used below is
            // recomputed over the filtered items only.
            Assert.NotZero(orderItemsTotalAmount, "数据错误，当前订单金额为0，无法执行整单议价操作");
            var allocatedAmountOfOrderItems = 0M;
            foreach (var item in orderItems)
            {
                OrderItemHelper.ClearItemAllPreferentials(item);
            }

            // Runs after clearing, so Amount here is the undiscounted amount; items at zero or
            // below get no share and stay cleared.
            var validOrderItems = orderItems.FindAll(o => o.Amount > 0);
            orderItemsTotalAmount = validOrderItems.Sum(o => o.Totalamount);
            for (int i = 0; i < validOrderItems.Count; i++)
            {
                var orderItem = validOrderItems[i];
                var preOrderItemPrice = orderItem.Price;
                var preOrderItemAmount = orderItem.Amount;

                decimal itemReceivableAmount;
                // Giving the last line the remainder makes the shares sum to the negotiated total.
                // For example, 100 across lines of 50, 30 and 10 gives 55.56, 33.33 and 11.11.
                if (i == validOrderItems.Count - 1)
                {
                    // 保证发票总金额和订单总金额一致，合计四舍五入误差，按比例分摊时，按剩余的减免金额分摊效果更好，发票总金额和订单总金额一致
                    itemReceivableAmount = receivableShareAmount - allocatedAmountOfOrderItems;
                }
                else
                {
                    // 发票总金额和订单总金额可能有误差
                    itemReceivableAmount = PriceHelper.RoundAmount(orderItem.Totalamount / orderItemsTotalAmount * receivableShareAmount);
                    // Only non-final shares are accumulated, because the final item's share is
                    // derived from this running sum.
                    allocatedAmountOfOrderItems += itemReceivableAmount;
                }

                // An item whose share equals its current amount is skipped and gets no markers,
                // though its share has already been counted.
                if (preOrderItemAmount == itemReceivableAmount)
                {
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.Debug(string.Format("应用整单议价优惠，由于{0}折扣前后售价金额一样，实际不享受优惠，当前售价金额为：{1}", OrderItemHelper.GetLogTag(orderItem), preOrderItemAmount));
                    }
                    // 当本次优惠折扣后金额和折扣前金额一样时，表示该商品不满足优惠，不算享受优惠
                    continue;
                }

                // 通用优惠参数
                orderItem.ManualWholePreferentialType = PreferentialType;
                // Stores the whole-order target rather than this item's share.
                orderItem.ManualWholePreferentialValue = receivableShareAmount;
                // Amount must be updated before AppendPreferential, which measures the reduction
                // as preAmount minus the new Amount.
                SetOrderItemReceivableAmount(orderItem, itemReceivableAmount);
                AppendPreferential(orderItem, preOrderItemPrice, preOrderItemAmount);
            }

            // Returns every input item as applied, including skipped and zero-amount ones.
            return new PreferentialExecutedResult()
            {
                AppliedOrderItems = orderItems.ToList(),
                RemainingOrderItems = new List<PosOrderItem>()
            };
        }

        /// <summary>
        /// 设置明细表项实收金额
        /// <para>实收金额消耗应收金额优惠并修改实收金额为应收(折扣)金额</para>
        /// <para>实收金额的修改会影响关联的字段计算（优惠金额、售价）</para>
        /// </summary>
        /// <param name="orderItem">明细表</param>
        /// <param name="itemReceivableAmount">应收(折扣后)金额</param>
        private void SetOrderItemReceivableAmount(PosOrderItem orderItem, decimal itemReceivableAmount)
        {
            // Discountamount is derived from Totalamount. For example, total 50 with share 45
            // gives 5.
            orderItem.Amount = itemReceivableAmount;
            orderItem.Receivableamount = itemReceivableAmount;
            orderItem.Discountamount = orderItem.Totalamount - orderItem.Amount;

            var quantity = orderItem.TotalQuantity;
            // The rounded unit price may not multiply back to the amount; for example, 10 over 3
            // gives 3.33. A zero TotalQuantity throws DivideByZeroException.
            orderItem.Price = PriceHelper.RoundPrice(itemReceivableAmount / quantity);
        }
    }
}
