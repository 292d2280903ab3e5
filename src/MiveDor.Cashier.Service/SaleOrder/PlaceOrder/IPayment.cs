/*
 * Template base for payment methods: each public operation (PrePay, ActualPay, Revoke, Refund,
 * RefundRecharge) delegates to a protected core method. Only PrePayCore is abstract; the other
 * cores do nothing by default, so a subclass that does not override one completes that step
 * without effect. PrePay appends the new records to a copy of the order's existing pays.
 * EnsurePayMode lets subclasses resolve their configured mode from the PayingContext.
 */
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using System.Collections.Generic;
using MiveDor.Cashier.Model.Pay;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    using System.Linq;
    using NLog;
    using MiveDor.Cashier.Model.DbEntity;

    /// <summary>
    ///     支付基类
    /// </summary>
    public abstract class PaymentBase : IPayment
    {
        /// <summary>
        /// Static on the base class, so one logger instance is shared by every payment subclass.
        /// </summary>
        protected static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public abstract bool RequireTowPhasePay { get; }

        protected abstract List<PosOrderPay> PrePayCore(PayDetail payDetail, MiveDor.Cashier.Model.EntireOrder entireOrder, PayingContext context);

        public PaymentPaidResult PrePay(PayDetail payDetail, MiveDor.Cashier.Model.EntireOrder entireOrder, PayingContext context)
        {
            var newPays = PrePayCore(payDetail, entireOrder, context);
            // Fails on a null or empty result, so each subclass must return at least one record;
            // First() below relies on this.
            Assert.NotNullAndEmpty(newPays, "PrePayCore方法返回了空数据");
            // Copies OrderPays into a new list so entireOrder.OrderPays is left unchanged.
            // Example: 2 existing pays plus 1 new give AllOrderPays a count of 3, with the new one
            // as CurrentOrderPay.
            var allPays = new List<PosOrderPay>(entireOrder.OrderPays);
            allPays.AddRange(newPays);
            return new PaymentPaidResult
            {
                CurrentOrderPay = newPays.First(),
                AllOrderPays = allPays
            };
        }

        public void ActualPay(PosOrderPay orderPay, MiveDor.Cashier.Model.EntireOrder entireOrder, PayingContext context)
        {
            ActualPayCore(orderPay, entireOrder, context);
        }

        public void Revoke(PosOrderPay orderPay, MiveDor.Cashier.Model.EntireOrder entireOrder, PayingContext context)
        {
            RevokeCore(orderPay, entireOrder, context);
        }

        public void Refund(PosOrderPay orderPay, MiveDor.Cashier.Model.EntireOrder entireOrder, PayingContext context)
        {
            RefundCore(orderPay, entireOrder, context);
        }

        protected virtual void ActualPayCore(PosOrderPay orderPay, MiveDor.Cashier.Model.EntireOrder entireOrder, PayingContext Context)
        {
        }

        protected virtual void RevokeCore(PosOrderPay orderPay, MiveDor.Cashier.Model.EntireOrder entireOrder, PayingContext context)
        {
        }

        protected virtual void RefundCore(PosOrderPay orderPay, MiveDor.Cashier.Model.EntireOrder entireOrder, PayingContext context)
        {
        }

        protected PosPayMode EnsurePayMode(PayingContext context, string paymentSign)
        {
            var payMode = context.AllPaymentMethods.Find(o => o.Pmsign == paymentSign);
            // The mode is found by Pmsign. "N7" skips the check and may return null when no mode
            // matches; every other sign goes through CheckPayModeForUse, which requires the mode
            // to exist and be enabled.
            if (paymentSign.Equals("N7"))
            {
                return payMode;
            }
            OrderPaymentHelper.CheckPayModeForUse(payMode);
            return payMode;
        }

        public void RefundRecharge(pos_member_recharge_flow orderPay, PayingContext context)
        {
            RefundRechargeCore(orderPay, context);
        }

        protected virtual void RefundRechargeCore(pos_member_recharge_flow orderPay, PayingContext context)
        {
        }
    }

}
