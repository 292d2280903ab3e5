/*
 * Outcome of a refund query, with trade and refund numbers from both sides and a total amount next
 * to the refunded amount and status.
 */
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Service.Hub.PayProvider.Model
{
    public class RefundQueryResult : PayResponseBase
    {
        public string MerchantTradeNo { get; set; }

        public string ChannelTradeNo { get; set; }

        public string MerchantRefundNo { get; set; }
        public string ChannelRefundNo { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal RefundAmount { get; set; }
        
        public ChannelRefundStatus RefundStatus { get; set; }
    }
}
