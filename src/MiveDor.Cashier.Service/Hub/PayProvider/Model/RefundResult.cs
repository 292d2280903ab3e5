/*
 * Outcome of a refund request; mivedorPayApi fills the trade numbers, amount and status but leaves
 * both refund-number fields unset.
 */
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Service.Hub.PayProvider.Model
{
    public class RefundResult : PayResponseBase
    {
        public string MerchantTradeNo { get; set; }

        public string ChannelTradeNo { get; set; }

        public string MerchantRefundNo { get; set; }

        public string ChannelRefundNo { get; set; }

        public decimal RefundAmount { get; set; }

        public ChannelRefundStatus RefundStatus { get; set; }
    }
}
