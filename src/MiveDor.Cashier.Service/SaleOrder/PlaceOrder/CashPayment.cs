/*
 * Turns a cash tender into order pay records, adding change and, in trim-free mode, a separate
 * fraction-trim record. Both branches replace all earlier cash pays with one combined cash pay:
 * prior successful cash is folded into totalCashPaid, the old cash entries are removed from
 * entireOrder.OrderPays, and the new pay is returned to the caller. In PayFull mode the amount due
 * is the order's UnreceivedAmount. Otherwise it is worked out as the receivable amount minus
 * non-cash pays and order discounts, then passed through MaLing.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using System.Linq;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public class CashPayment : PaymentBase
    {
        public override bool RequireTowPhasePay => false;

        protected override List<PosOrderPay> PrePayCore(PayDetail payDetail, EntireOrder entireOrder,
            PayingContext context)
        {
            List<PosOrderPay> posOrderPays = new List<PosOrderPay>();
            // PayFull skips fraction trimming entirely; every other mode goes to the recalculating
            // branch below.
            if (context.FractionTrimMode == AmountFractionTrimMode.PayFull)
            {
                decimal totalCashPaid = 0;
                if (payDetail.IsCashAutoFullyPaid)
                {
                    // Auto full pay takes what is still owed plus earlier cash, so no change arises.
                    totalCashPaid = entireOrder.UnreceivedAmount +
                                    OrderPaymentHelper.GetSuccessfulCashAmount(entireOrder.OrderPays);
                }
                else
                {
                    // Earlier cash is added to the new tender because those cash entries are
                    // deleted below and replaced by one pay for the combined sum.
                    var cashPaid = OrderPaymentHelper.GetSuccessfulCashAmount(entireOrder.OrderPays);
                    totalCashPaid = payDetail.FaceAmount + cashPaid;
                }

                var newCashPay = BuildCashPay(entireOrder, context, totalCashPaid);

                // Removal comes after totalCashPaid has read the old cash entries; doing it first
                // would drop earlier cash from the total.
                entireOrder.OrderPays.RemoveAll(o => o.PaymentMethod == MiveDorPaymentMethod.Cash);
                HandleChangeAmount(newCashPay, totalCashPaid, entireOrder.UnreceivedAmount);
                posOrderPays.Add(newCashPay);
            }
            else
            {
                // The cash share is recomputed from scratch, and cash already paid is not
                // subtracted here.
                var noCashPaidAmount =
                    OrderPaymentHelper.GetSuccessfulNotCashAndFractionAmount(entireOrder.OrderPays);

                // Only discount entries whose SpecID is 0 are subtracted.
                var orderDiscount = entireOrder.OrderDiscount.Where(o => o.SpecID == 0)
                    .Sum(o => o.DiscountAmount);
                // Example: a receivable of 100.37, non-cash pays of 20 and such discounts of 0
                // leave 80.37 due in cash.
                var needCashPayAmount =
                    entireOrder.ReceivableAmount - noCashPaidAmount - orderDiscount;
                decimal fractionAmount = decimal.Zero;
                // Trimming applies only to non-quick orders of type Normal with a positive
                // receivable, in TrimFree mode.
                if (!entireOrder.OrderInfo.IsQuickOrder && entireOrder.OrderType == SaleOrderType.Normal
                    && context.FractionTrimMode == AmountFractionTrimMode.TrimFree &&
                    entireOrder.ReceivableAmount > decimal.Zero)
                {
                    var result = MaLing.Execute(needCashPayAmount, context.FractionTrimType);
                    // When MaLing reports a zero remainder, needCashPayAmount stays untrimmed and
                    // no fraction pay is built. If it returned (80, 0.37), cash due would become
                    // 80 and 0.37 would go to a fraction pay.
                    if (result.Item2 != 0)
                    {
                        fractionAmount = result.Item2;
                        needCashPayAmount = result.Item1;
                    }
                }

                decimal totalCashPaid = 0;
                if (payDetail.IsCashAutoFullyPaid)
                {
                    // needCashPayAmount is the whole cash share with earlier cash included, so
                    // auto full pay tenders exactly that and nothing more is added.
                    totalCashPaid = needCashPayAmount;
                }
                else
                {
                    var cashPaid = OrderPaymentHelper.GetSuccessfulCashAmount(entireOrder.OrderPays);
                    totalCashPaid = payDetail.FaceAmount + cashPaid;
                }

                var newCashPay = BuildCashPay(entireOrder, context, totalCashPaid);

                // Change is measured against the trimmed due amount, so the trimmed fraction never
                // comes back as change.
                HandleChangeAmount(newCashPay, totalCashPaid, needCashPayAmount);

                entireOrder.OrderPays.RemoveAll(o => o.PaymentMethod == MiveDorPaymentMethod.Cash);
                posOrderPays.Add(newCashPay);

                // The fraction pay is added only when cash covers the trimmed due amount; an
                // underpayment leaves the fraction unrecorded.
                if (totalCashPaid >= needCashPayAmount && fractionAmount != decimal.Zero)
                {
                    var barGergePosPay = OrderBuilder.BuildOrderPay(OrderBuilder.BuildFractionTrimPayDetail(EnsurePayMode(context, "06"),
                        fractionAmount), entireOrder.OrderInfo, PayStatus.Paid);
                    posOrderPays.Add(barGergePosPay);
                }
            }

            return posOrderPays;
        }

        /// <summary>
        /// Builds a Paid cash pay for the full tendered sum under pay mode "02" via EnsurePayMode;
        /// HandleChangeAmount may lower its Amount afterwards.
        /// </summary>
        private PosOrderPay BuildCashPay(EntireOrder entireOrder, PayingContext context,
            decimal totalCashPaid)
        {
            return OrderBuilder.BuildOrderPay(OrderBuilder.BuildCashPayDetail(EnsurePayMode(context, "02"),
                totalCashPaid), entireOrder.OrderInfo, PayStatus.Paid);
        }

        /// <summary>
        /// Caps the pay's Amount at what is due and puts the excess in ChangeAmount: 100 tendered
        /// against 80.37 due gives Amount 80.37 and ChangeAmount 19.63. When the tender does not
        /// exceed the due amount, the pay is left as BuildCashPay made it.
        /// </summary>
        private static void HandleChangeAmount(PosOrderPay newCashPay, decimal totalCashPaid,
            decimal unreceivedUsingCash)
        {
            if (totalCashPaid > unreceivedUsingCash)
            {
                newCashPay.Amount = unreceivedUsingCash;
                newCashPay.ChangeAmount = totalCashPaid - unreceivedUsingCash;
            }
        }
    }
}
