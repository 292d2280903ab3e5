/*
 * Result of closing a trade, returning its merchant and channel numbers.
 */
namespace MiveDor.Cashier.Service.Hub.PayProvider.Model
{
    public class ClosePayResult : PayResponseBase
    {
        public string MerchantTradeNo { get; set; }

        public string ChannelTradeNo { get; set; }
    }
}
