/*
 * Event arguments carrying the online payment method and POS pay mode chosen before paying.
 */
using System;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Model.Common.Event
{
    public class PrePayEventArgs:EventArgs
    {
        public OnlinePaymentMethodType OnlineModel { get; set; }
        public PosPayMode OnlinePayMode { get; set; }
    }
}
