/*
 * Identifies the trade to close by its merchant and channel numbers.
 */
namespace MiveDor.Cashier.Service.Hub.PayProvider.Model
{
    public class ClosePayParam
    {
        public string MerchantTradeNo { get; set; }
        public string ChannelTradeNo { get; set; }
    }
}
