/*
 * Top-level reply with trace id, local time and sub-code fields, nesting an AlipayNfc_Result under
 * result.
 */
namespace MiveDor.Cashier.Infrastructure.NFC.ABCP
{
    public class AlipayNfc_Return
    {
        public string subCode { get; set; }
        public string subMessage { get; set; }
        public string traceId { get; set; }
        public string localTime { get; set; }
        public AlipayNfc_Result result { get; set; }
    }
}
