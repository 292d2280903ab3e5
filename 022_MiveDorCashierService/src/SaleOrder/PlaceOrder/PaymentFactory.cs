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
            // 支付宝 and 微信 share one handler. Any method not listed throws NotImplementedException.
            switch (paymentMethod)
            {
                case MiveDorPaymentMethod.支付宝:
                case MiveDorPaymentMethod.微信:
                    return new MobilePayment();
                case MiveDorPaymentMethod.其他:
                    return new OtherPayment();

                case MiveDorPaymentMethod.现金:
                    return new CashPayment();
                case MiveDorPaymentMethod.会员卡:
                    return new MemberCardPayment();

                case MiveDorPaymentMethod.二维码:
                    return new MiveDor.Cashier.Service.SaleOrder.PlaceOrder.Payment.Method.QRCodePayment();
                case MiveDorPaymentMethod.校园卡:
                    return new SchoolPayPayment();
                default:
                    throw new NotImplementedException($"尚未实现{paymentMethod}支付方式");
            }
        }
    }
}
