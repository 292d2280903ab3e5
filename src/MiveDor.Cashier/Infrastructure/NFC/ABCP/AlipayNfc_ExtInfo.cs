/*
 * Extension fields: a code, a barcode with its type, and a sub-code and sub-message pair, all
 * strings.
 */
namespace MiveDor.Cashier.Infrastructure.NFC.ABCP
{
    public class AlipayNfc_ExtInfo
    {
        public string code { get; set; }
        public string barCode { get; set; }
        public string codeType { get; set; }
        public string subCode { get; set; }
        public string subMessage { get; set; }
    }
}
