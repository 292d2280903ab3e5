/*
 * Maps a payment method to a new payment object. Every call creates a fresh instance, so no state
 * is carried between payments.
 */
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder.Payment.Method;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    using System;

    /// <summary>
    /// 支付工厂
    /// </summary>
    public static class PaymentFactory
    {
        /// <summary>
        /// 根据支付方式创建支付对象
        /// </summary>
        /// <param name="paymentMethod"></param>
        /// <returns></returns>
        public static IPayment CreatePayment(MiveDorPaymentMethod paymentMethod)
        {
            // Six methods have a case. Any other value throws NotImplementedException naming the
            // method, and WalletPayment is not among the cases.
            switch (paymentMethod)
            {
                case MiveDorPaymentMethod.Scan:
                    return new MobilePayment();
                case MiveDorPaymentMethod.Other:
                    return new OtherPayment();

                case MiveDorPaymentMethod.Cash:
                    return new CashPayment();
                case MiveDorPaymentMethod.Member:
                    return new MemberCardPayment();

                case MiveDorPaymentMethod.QrCode:
                    return new MiveDor.Cashier.Service.SaleOrder.PlaceOrder.Payment.Method.QRCodePayment();
                case MiveDorPaymentMethod.SchoolPay:
                    return new SchoolPayPayment();
                default:
                    throw new NotImplementedException($"尚未实现{paymentMethod}支付方式");
            }
        }
    }
}
