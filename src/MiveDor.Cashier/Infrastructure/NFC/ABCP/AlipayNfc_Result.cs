/*
 * Result fields: code is an int, while extInfo is kept as a string rather than a typed object.
 */
namespace MiveDor.Cashier.Infrastructure.NFC.ABCP
{
    public class AlipayNfc_Result
    {
        public string extInfo { get; set; }
        public int code { get; set; }
        public string mid { get; set; }
        public string subCode { get; set; }
        public string subMessage { get; set; }
    }
}
