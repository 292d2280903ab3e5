/*
 * Records a coupon tender as one Paid order pay and, in a separate later step, reports the coupon
 * use to the server. PrePayCore builds only the local record from the given detail. ActualPayCore
 * posts the coupon id, the amount this pay covered, the order's receivable amount, and the order
 * id and number to the member-coupon update endpoint, authorized with the shared token.
 */
using System.Collections.Generic;

using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Common.Share;
using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.Global;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public class CouponPayment : PaymentBase
    {
        public override bool RequireTowPhasePay => true;

        protected override List<PosOrderPay> PrePayCore(PayDetail payDetail, EntireOrder entireOrder,
            PayingContext context)
        {
            var newCashPay = OrderBuilder.BuildOrderPay(payDetail, entireOrder.OrderInfo, Model.Enums.PayStatus.Paid);
            return new List<PosOrderPay>
            {
                newCashPay
            };
        }

        protected override void ActualPayCore(PosOrderPay orderPay, EntireOrder entireOrder,
            PayingContext Context)
        {
            // deductionAmount is what this pay covers and driveAmount is the order's whole
            // receivable amount; ids holds only MasterCouponId.
            var coupon = new MemberCoupon
            {
                ids = new List<long> { orderPay.MasterCouponId },
                deductionAmount = orderPay.Amount,
                driveAmount = entireOrder.ReceivableAmount,
                orderId = entireOrder.OrderID,
                orderNo = entireOrder.OrderNo
            };

            HttpHelper.HttpWebApiPost(new PostRequestParameter
            {
                AuthorizationPar = ShareData.Token,
                IsAuthorization = true,
                ServiceAddress = Consts.ServerAddress,
                ReqAddress = "memberCoupon/update/membercoupon",
                ReqEntity = JsonConvert.SerializeObject(coupon)
            }, true, false);
        }
    }
}
