/*
 * Outcome of a trade query. PayApiProxy reads SubStatus and may overwrite TradeStatus when the
 * channel reports that the order does not exist.
 */
using System;
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Service.Hub.PayProvider.Model
{
    public class PayQueryResult : PayResponseBase
    {
        public string MerchantTradeNo { get; set; }

        public string ChannelTradeNo { get; set; }

        public string ChannelOrderNo { get; set; }
        
        public decimal Amount { get; set; }

        public ChannelTradeStatus TradeStatus { get; set; }

        public ChannelTradeSubStatus SubStatus { get; set; }

        public DateTime? PayTime { get; set; }
    }
}
