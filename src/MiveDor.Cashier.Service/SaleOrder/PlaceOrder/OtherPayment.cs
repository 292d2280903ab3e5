/*
 * Merges "other" tenders only when both payment method and PaymentMethodId match, so different
 * custom methods stay as separate pays.
 */
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Pay;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public class OtherPayment : MergingPaymentBase
    {
        public override bool RequireTowPhasePay => false;

        protected override bool FindSamePay(PayDetail payDetail, PosOrderPay orderPay)
        {
            return base.FindSamePay(payDetail, orderPay) &&
                   (payDetail.PaymentMethodId == orderPay.PaymentMethodId);
        }
    }
}
