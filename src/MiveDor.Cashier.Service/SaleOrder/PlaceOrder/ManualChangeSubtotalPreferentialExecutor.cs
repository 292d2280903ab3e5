/*
 * Sets a manually entered subtotal on one order line, changing its receivable amount through
 * ChangeOrderItemReceivableAmount rather than its unit price. Earlier preferentials are cleared
 * first, and the manual type and subtotal are stored on the line. The sale price and total amount
 * captured before the change are passed to AppendPreferential.
 */
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Product;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 手工改消费小计
    /// </summary>
    public class ManualChangeSubtotalPreferentialExecutor : ManualItemPreferentialExecutorBase
    {
        public override PreferentialType PreferentialType => PreferentialType.ManualChangeSubtotal;

        protected override void ExecuteManualItemPreferential(PosOrderItem orderItem, PreferentialExecutingContext context)
        {
            //清除之前应用的所有优惠
            OrderItemHelper.ClearItemAllPreferentials(orderItem);
            orderItem.ManualItemPreferentialType = this.PreferentialType;
            // The stored value here is a subtotal amount, not a price, so
            // ManualItemPreferentialValue has to be read together with ManualItemPreferentialType.
            orderItem.ManualItemPreferentialValue = context.NewManualSubtotalAmount;

            decimal saleprice = orderItem.Saleprice;
            decimal totalamount = orderItem.Totalamount;

            //处理商品原价，应收金额，优惠金额
            OrderItemHelper.ChangeOrderItemReceivableAmount(orderItem, context.NewManualSubtotalAmount);

            //添加手工调整优惠信息
            AppendPreferential(orderItem, saleprice, totalamount, null, decimal.Zero, "");
        }
    }
}
