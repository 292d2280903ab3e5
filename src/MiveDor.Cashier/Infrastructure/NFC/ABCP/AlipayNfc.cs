/*
 * Flat message fields; the @ prefix lets a property be named params, a C# keyword, and it holds
 * text.
 */
namespace MiveDor.Cashier.Infrastructure.NFC.ABCP
{
    public class AlipayNfc
    {
        public string bpaasExecutor { get; set; }
        public long __bpaas_ipc_timeout__ { get; set; }
        public string page { get; set; }
        public string operateType { get; set; }
        public string @params { get; set; }
    }
}
