/*
 * Applies a manual discount rate to one order line's current price. The rate is converted to a
 * percentage, the discounted price is computed from Price, and it becomes the line's new price.
 * Earlier preferentials are cleared unless the order config allows stacking on a promotion or on a
 * member or plus price. The old price and old Amount are then recorded in the preferential
 * together with the rate.
 */
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Product;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 手工调整折扣价
    /// </summary>
    public class ManualDiscountPreferentialExecutor : ManualItemPreferentialExecutorBase
    {
        public override PreferentialType PreferentialType => PreferentialType.ManualDiscount;

        protected override void ExecuteManualItemPreferential(PosOrderItem orderItem, PreferentialExecutingContext context)
        {
            decimal discount = context.NewManualItemDiscount;
            // Both bounds are exclusive, so 0.85 passes while 0 or 1 fails the assertion.
            Assert.True((discount > 0 && discount < 1), $"折扣率只能是1到99间的值");

            //如果最优折扣才允许再二次折扣
            bool clear = true;
            // Either allowance keeps the existing preferentials: a promotion line with
            // AllowItemDiscountAfterPromotion, or a member or plus-priced line with
            // AllowDiscountAfterVipPreferential.
            if (orderItem.IsPromotion && context.OrderConfig.AllowItemDiscountAfterPromotion)
                clear = false;
            if ((orderItem.IsMemberPrice || orderItem.IsPlusPrice) && context.OrderConfig.AllowDiscountAfterVipPreferential)
                clear = false;

            //清除之前应用的除会员以外的所有优惠
            if (clear)
                OrderItemHelper.ClearItemAllPreferentials(orderItem);

            //计算折扣百分比
            decimal percent = PriceHelper.MapDiscountToPercentage(discount);

            //保存操作单品的费用类型和费用值
            orderItem.ManualItemPreferentialType = this.PreferentialType;
            orderItem.ManualItemPreferentialValue = discount;

            // Price is read after the optional clear, so when preferentials were kept the discount
            // compounds on the already reduced price.
            decimal price = orderItem.Price;
            decimal oldPrice = price;
            decimal oldTotalAmount = orderItem.Amount;
            decimal newPrice = PriceHelper.ComputeDiscountedPrice(price, percent);

            //处理商品原价，应收金额，优惠金额
            OrderItemHelper.ChangeOrderItemPrice(orderItem, newPrice);

            //添加折扣优惠信息
            AppendPreferential(orderItem, oldPrice, oldTotalAmount, null, discount);
        }
    }
}
