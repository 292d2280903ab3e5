/*
 * Handles member-card pays by merging repeat payments from the same card into one pay record, and
 * refunds them through the member API. Two pays count as the same only when both payment method
 * and MemberId match. ActualPayCore is empty, so no server call happens at that step, while
 * RefundCore sends the pay's amount, order id and number, and the order's Orgtradeno to
 * MemberCardRefund.
 */
using MiveDor.Cashier.Common;

using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Service.ServerApi.Member;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public class MemberCardPayment : MergingPaymentBase
    {
        private readonly MemberApi _memberApi = new MemberApi();

        public override bool RequireTowPhasePay => true;

        protected override bool FindSamePay(PayDetail payDetail, PosOrderPay orderPay)
        {
            return (payDetail.PaymentMethod == orderPay.PaymentMethod) &&
                   (payDetail.MemberId == orderPay.MemberId);
        }

        protected override PayDetail OnMerging(PosOrderPay oldPay, PayDetail newDetail)
        {
            // The starting balance comes from the earlier pay and the ending balance is recomputed
            // from the merged Amount. For example, a PreAmount of 500 with an old amount of 30 and
            // a new amount of 20 gives Amount 50 and PostAmount 450.
            newDetail.PreAmount = oldPay.PreAmount;
            newDetail.PostAmount = newDetail.PreAmount - newDetail.Amount;

            // The split totals are summed only when both pays carry a deduct result; otherwise the
            // new detail's result is kept as it is.
            if (newDetail.CardDeductResult != null && oldPay.CardDeductResult != null)
            {
                newDetail.CardDeductResult.TotalPaid += oldPay.CardDeductResult.TotalPaid;
                newDetail.CardDeductResult.GeneralPaid += oldPay.CardDeductResult.GeneralPaid;
                newDetail.CardDeductResult.GiftPaid += oldPay.CardDeductResult.GiftPaid;
            }

            return newDetail;
        }

        protected override void ActualPayCore(PosOrderPay orderPay, EntireOrder entireOrder, PayingContext context)
        {
        }

        protected override void RefundCore(PosOrderPay orderPay, EntireOrder entireOrder, PayingContext context)
        {
            _memberApi.MemberCardRefund(orderPay.MemberId, orderPay.Amount, orderPay.OrderID,
                orderPay.OrderNo, entireOrder.OrderInfo.Orgtradeno);
        }
    }
}
