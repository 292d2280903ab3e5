/*
 * Outcome of a payment: the merchant and channel trade numbers, amount, status, a channel account,
 * and the order and payment times. PayTime stays null when it is not set.
 */
using System;
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Service.Hub.PayProvider.Model
{
    public class PayResult: PayResponseBase
    {
        public string MerchantTradeNo { get; set; }

        public string ChannelTradeNo { get; set; }

        public string ChannelOrderNo { get; set; }
        
        public decimal Amount { get; set; }

        public ChannelTradeStatus TradeStatus { get; set; }

        public string ChannelAccount { get; set; }

        public DateTime OrderTime { get; set; }

        public DateTime? PayTime { get; set; }
    }
}
