/*
 * Takes a scanned payment code string and starts payment.
 */
namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 收银台扫到付款码时发起扫码支付
    /// </summary>
    public interface IScanPayCode
    {
        void ScanCode(string code);
    }
}
