
/*
 * Handles points tenders as merged pays whose points are changed on the member account through
 * MemberApi. Merging keeps the earlier pay's starting points and adds up the points used. The
 * actual-pay step and the refund both call ChangePoint with the pay's CardChangePoint, the member
 * id and the order details, and differ only in the change source.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.Enums.Member;

using MiveDor.Cashier.Service.ServerApi.Member;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public class PointPayment : MergingPaymentBase
    {
        private readonly MemberApi _memberApi = new MemberApi();

        public override bool RequireTowPhasePay => true;

        protected override PayDetail OnMerging(PosOrderPay oldPay, PayDetail newDetail)
        {
            // Example: starting points of 1000, an old change of 100 and a new change of 50 give a
            // change of 150 and 850 points after. The base class has already summed Amount and
            // FaceAmount before this runs.
            newDetail.Cardprepoint = oldPay.Cardprepoint;
            newDetail.CardChangePoint += oldPay.CardChangePoint;
            newDetail.CardAftPoint = newDetail.Cardprepoint - newDetail.CardChangePoint;

            return newDetail;
        }

        protected override void ActualPayCore(PosOrderPay orderPay, EntireOrder entireOrder,
            PayingContext Context)
        {
            // Deducts the points recorded on this payment.
            _memberApi.ChangePoint(MemberPointChangeSource.PosBarGerePayment,
              entireOrder.MemberInfo.id,
                 orderPay.CardChangePoint,
                  entireOrder.OrderID,
                   entireOrder.OrderNo,
                    entireOrder.ReceivableAmount);
        }

        protected override void RefundCore(PosOrderPay orderPay, EntireOrder entireOrder, PayingContext context)
        {
            // Uses the supplement change source with the same point count that the pay step used.
            _memberApi.ChangePoint(MemberPointChangeSource.PosBarGerePaymentSupplement,
              entireOrder.MemberInfo.id,
                 orderPay.CardChangePoint,
                  entireOrder.OrderID,
                   entireOrder.OrderNo,
                    entireOrder.ReceivableAmount);
        }
    }
}
