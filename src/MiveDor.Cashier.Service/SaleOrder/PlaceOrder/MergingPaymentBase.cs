/*
 * Base for payment kinds that keep one pay record per matching tender. PrePayCore is sealed and
 * always goes through merging, so subclasses change behaviour only through two hooks. FindSamePay
 * decides what counts as the same pay, and OnMerging adjusts extra fields after Amount and
 * FaceAmount have been summed. The result becomes a single Paid order pay, and the earlier pay it
 * absorbed is removed from the order.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public abstract class MergingPaymentBase : PaymentBase
    {
        protected sealed override List<PosOrderPay> PrePayCore(PayDetail payDetail, EntireOrder entireOrder,
            PayingContext context)
        {
            return MergeSameAndBuildSinglePaidList(payDetail, entireOrder);
        }

        protected virtual PayDetail OnMerging(PosOrderPay oldPay, PayDetail newDetail)
        {
            return newDetail;
        }

        protected List<PosOrderPay> MergeSameAndBuildSinglePaidList(PayDetail payDetail,
            EntireOrder entireOrder)
        {
            PayDetail clonedDetail = null;
            // A detail already flagged IsMergePay skips the search and is only cloned.
            if (!payDetail.IsMergePay)
            {
                clonedDetail = MergeSamePayment(payDetail, entireOrder);
            }
            else
            {
                clonedDetail = payDetail.AdaptClone();
            }

            return BuildSinglePaidList(entireOrder, clonedDetail);
        }

        protected List<PosOrderPay> BuildSinglePaidList(EntireOrder entireOrder, PayDetail clonedDetail)
        {
            var newCashPay = OrderBuilder.BuildOrderPay(clonedDetail, entireOrder.OrderInfo,
                PayStatus.Paid);
            return new List<PosOrderPay>
            {
                newCashPay
            };
        }

        protected PayDetail MergeSamePayment(PayDetail payDetail,
            EntireOrder entireOrder)
        {
            PayDetail clonedDetail = payDetail.AdaptClone();
            // List.Find returns only the first match, so at most one earlier pay is absorbed per
            // call; matching is tested against the incoming payDetail.
            var samePayment = entireOrder.OrderPays.Find(o => FindSamePay(payDetail, o));
            if (samePayment != null)
            {
                clonedDetail.Amount += samePayment.Amount;
                clonedDetail.FaceAmount += samePayment.FaceAmount;
                // OnMerging runs after the sums so overrides see the combined Amount. Removing the
                // old pay keeps the order from counting it twice.
                clonedDetail = OnMerging(samePayment, clonedDetail);
                entireOrder.OrderPays.Remove(samePayment);
            }

            return clonedDetail;
        }

        /// <summary>
        /// By default, any earlier pay with the same payment method matches.
        /// </summary>
        protected virtual bool FindSamePay(PayDetail payDetail, PosOrderPay orderPay)
        {
            return orderPay.PaymentMethod == payDetail.PaymentMethod;
        }
    }
}
