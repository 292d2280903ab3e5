/*
 * Shares WholePreferentialValue across the order's items using the same proportional method as the
 * whole-bargain executor, but tags the results with the whole-reduction type. All preferentials
 * are cleared from every item first. Only items with a positive amount take part, and the last of
 * them absorbs the rounding remainder so the shares sum exactly to the value. Each item's amount,
 * receivable amount, discount amount and price are then rewritten, and a preferential is recorded
 * where the amount changed.
 */
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Infrastructure.Validation;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 整单减免优惠执行器
    /// </summary>
    public class WholereductionPreferentialExecutor : PreferentialExecutorBase
    {
        public override PreferentialType PreferentialType => PreferentialType.WholeReduction;

        protected override PreferentialExecutedResult ExecutePreferentialCore(IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            // Treated as the new total receivable of the valid items. For example, with 100 spread
            // over totals of 60 and 40, the items become 60 and 40.
            var receivableShareAmount = context.WholePreferentialValue;
            var orderItemsTotalAmount = orderItems.Sum(o => o.Totalamount);
            // This assertion checks the pre-filter total; the filtered total is recomputed after
            // clearing.
            Assert.NotZero(orderItemsTotalAmount, "数据错误，当前订单金额为0，无法执行整单减免改价操作");
            var allocatedAmountOfOrderItems = 0M;
            foreach (var item in orderItems)
            {
                OrderItemHelper.ClearItemAllPreferentials(item);
            }

            // Zero-amount items get no share and keep the cleared state.
            var validOrderItems = orderItems.FindAll(o => o.Amount > 0);
            orderItemsTotalAmount = validOrderItems.Sum(o => o.Totalamount);
            for (int i = 0; i < validOrderItems.Count; i++)
            {
                var orderItem = validOrderItems[i];
                var preOrderItemPrice = orderItem.Price;
                var preOrderItemAmount = orderItem.Amount;

                decimal itemReceivableAmount;
                // With a single valid item, that item takes the whole value directly.
                if (i == validOrderItems.Count - 1)
                {
                    // 保证发票总金额和订单总金额一致，合计四舍五入误差，按比例分摊时，按剩余的减免金额分摊效果更好，发票总金额和订单总金额一致
                    itemReceivableAmount = receivableShareAmount - allocatedAmountOfOrderItems;
                }
                else
                {
                    // 发票总金额和订单总金额可能有误差
                    itemReceivableAmount = PriceHelper.RoundAmount(orderItem.Totalamount / orderItemsTotalAmount * receivableShareAmount);
                    // The running sum lets the final item take exactly what is left.
                    allocatedAmountOfOrderItems += itemReceivableAmount;
                }

                // Skipped items record nothing, and their share still counts toward the remainder.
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
                // Records the whole-order value on each item, not its own share.
                orderItem.ManualWholePreferentialValue = receivableShareAmount;
                // Must precede AppendPreferential so the recorded reduction equals the old amount
                // minus the share.
                SetOrderItemReceivableAmount(orderItem, itemReceivableAmount);
                AppendPreferential(orderItem, preOrderItemPrice, preOrderItemAmount);
            }

            // Reports all input items as applied, whether or not they changed.
            return new PreferentialExecutedResult()
            {
                AppliedOrderItems = orderItems.ToList(),
                RemainingOrderItems = new List<PosOrderItem>()
            };
        }

        /// <summary>
        /// 设置明细表项实收金额
        /// <para>实收金额的修改会影响关联的字段计算（优惠金额、售价）</para>
        /// </summary>
        /// <param name="orderItem">明细表</param>
        /// <param name="itemReceivableAmount">应收(减免后)金额</param>
        private void SetOrderItemReceivableAmount(PosOrderItem orderItem, decimal itemReceivableAmount)
        {
            orderItem.Amount = itemReceivableAmount;
            orderItem.Receivableamount = itemReceivableAmount;
            // Derived from Totalamount. For example, a total of 60 with a share of 54 gives a
            // discount amount of 6.
            orderItem.Discountamount = orderItem.Totalamount - orderItem.Amount;

            var quantity = orderItem.TotalQuantity;
            // 四舍五入误差处理
            var itemPrice = PriceHelper.RoundPrice(itemReceivableAmount / quantity);
            // Price is the rounded share per unit, so price times quantity can differ slightly
            // from Amount; a zero quantity throws DivideByZeroException.
            orderItem.Price = itemPrice;
        }
    }
}
