/*
 * Event data pairing the pay request parameters with the selected payment method.
 */
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;
using System;

namespace MiveDor.Cashier.Business.Pay
{
    public class PayStartEventArgs : EventArgs
    {
        public PayParam PayParam { get; set; }
        public PosPayMode PaymentMethod { get; set; }
    }
}
