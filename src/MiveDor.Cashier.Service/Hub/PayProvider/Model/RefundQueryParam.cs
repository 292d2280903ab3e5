/*
 * Identifies a refund to look up by its trade and refund numbers, amount and time; mivedorPayApi
 * rejects refund queries without reading it.
 */
using System;

namespace MiveDor.Cashier.Service.Hub.PayProvider.Model
{
    public class RefundQueryParam
    {
        public string MerchantTradeNo { get; set; }

        public string ChannelTradeNo { get; set; }

        public string MerchantRefundNo { get; set; }

        public decimal RefundAmount { get; set; }

        public DateTime RefundTime { get; set; }
    }
}
