/*
 * Two-phase change-purse payment. ActualPay debits the member's purse and Refund credits it back,
 * both through CoinPurseService with ShareData.Token. Creation of the pre-pay record is inherited
 * from MergingPaymentBase.
 */
namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    using System;
    using MiveDor.Cashier.Infrastructure.Global;
    using MiveDor.Cashier.Model.DbEntity;
    using MiveDor.Cashier.Model.PayMentModel;
    using MiveDor.Cashier.Service.Pay;

    public class WalletPayment : MergingPaymentBase
    {
        public override bool RequireTowPhasePay => true;

        protected override void ActualPayCore(PosOrderPay orderPay, MiveDor.Cashier.Model.EntireOrder entireOrder, PayingContext Context)
        {
            var Person = new CoinPurseDepositModel
            {
                amount = -Math.Abs(orderPay.Amount),//Amount是会员本次购买商品消费零钱金额
                orderId = entireOrder.OrderID,
                orderNo = entireOrder.OrderNo,
                memberId = entireOrder.MemberInfo.id.ToString(),
            };
            var result = CoinPurseService.ExpendChangePurse(Person, ShareData.Token);
        }

        protected override void RefundCore(PosOrderPay orderPay, MiveDor.Cashier.Model.EntireOrder entireOrder, PayingContext context)
        {
            // The refund takes the order and member ids from the pay record itself rather than the
            // order, and sends a positive amount to deposit the money back.
            var Person = new CoinPurseDepositModel
            {
                amount = Math.Abs(orderPay.Amount), //Amount是会员本次购买商品消费零钱金额
                orderId = orderPay.OrderID,
                orderNo = orderPay.OrderNo,
                memberId = orderPay.MemberId.ToString(),
               
            };
            var result = CoinPurseService.DepositChangePurse(Person, ShareData.Token);
          
        }
    }
}
