/*
 * NFC reader states; Opened and Success are aliases of Initialized (1), and Error is -1.
 */
namespace MiveDor.Cashier.Infrastructure.Global
{
    public enum NfcStatus
    {
        Error = -1,
        Initializing = 0,
        Initialized = 1,
        // 其它写法，与上面同值
        Opened = Initialized,
        Success = Initialized
    }
}
