/*
 * Applies a manually entered unit price to one order line. Earlier preferentials are cleared
 * first, and the manual type and entered price are stored on the line. The sale price and total
 * amount are read before ChangeOrderItemPrice runs, so the preferential records the values as they
 * stood before the adjustment.
 */
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Product;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 手工调整售价
    /// </summary>
    public class ManualAdjustPricePreferentialExecutor : ManualItemPreferentialExecutorBase
    {
        public override PreferentialType PreferentialType => PreferentialType.ManualAdjustPrice;

        protected override void ExecuteManualItemPreferential(PosOrderItem orderItem, PreferentialExecutingContext context)
        {
            //清除之前应用的所有优惠
            OrderItemHelper.ClearItemAllPreferentials(orderItem);
            orderItem.ManualItemPreferentialType = this.PreferentialType;
            orderItem.ManualItemPreferentialValue = context.NewManualPrice;

            // These are read after the clear but before the price change, and AppendPreferential
            // is given these pre-change values with an empty reason.
            decimal saleprice = orderItem.Saleprice;
            decimal totalamount = orderItem.Totalamount;

            //处理商品原价，应收金额，优惠金额
            OrderItemHelper.ChangeOrderItemPrice(orderItem, context.NewManualPrice);

            //添加手工调整优惠信息
            AppendPreferential(orderItem, saleprice, totalamount, null, decimal.Zero, "");
        }
    }
}
