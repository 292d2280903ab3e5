/*
 * Amount kept as a string, alongside a trade number, a cashier type and a send flag.
 */
namespace MiveDor.Cashier.Infrastructure.NFC.ABCP
{
    public class AlipayNfc_Amount
    {
        public string amount { get; set; }

        public bool enableSendHid { get; set; }
        public string tradeNo { get; set; }
        public string cashierType { get; set; }
    }
}
