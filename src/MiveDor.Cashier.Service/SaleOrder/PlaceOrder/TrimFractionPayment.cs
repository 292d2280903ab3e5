/*
 * Records a fraction-trim tender as a single Paid order pay built straight from the given detail,
 * with no merging and no remote step.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Pay;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    public class TrimFractionPayment : PaymentBase
    {
        public override bool RequireTowPhasePay => false;

        protected override List<PosOrderPay> PrePayCore(PayDetail payDetail, EntireOrder entireOrder,
            PayingContext context)
        {
            // The detail is used as given; its amount is not checked against the order here.
            var newCashPay = OrderBuilder.BuildOrderPay(payDetail, entireOrder.OrderInfo, Model.Enums.PayStatus.Paid);
            return new List<PosOrderPay>
            {
                newCashPay
            };
        }
    }
}
