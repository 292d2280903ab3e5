/*
 * A service exception for a payment failure. It records which payment method and which order
 * payment id failed, so handlers can act on that payment. The parameterless constructor leaves
 * both at their defaults.
 */
using System;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Service.Common.Exceptions
{
    [Serializable]
    public class PaymentException : ServiceException
    {
        public PaymentException()
        {
        }

        public PaymentException(MiveDorPaymentMethod paymentMethod, long orderPayId, string message)
                : base(message)
        {
            this.PaymentMethod = paymentMethod;
            this.OrderPayId = orderPayId;
        }

        public MiveDorPaymentMethod PaymentMethod { get; set; }

        public long OrderPayId { get; set; }
    }
}
