/*
 * Enumerates three operation kinds, with values 0 to 2.
 */
using MiveDor.Cashier.Device;

namespace MiveDor.Cashier.Service.NFC
{
    public enum OperateType
    {
        Show,
        Pop,
        Update
    }
}
