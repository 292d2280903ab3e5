using MiveDor.Cashier.Common.Helpers;
using MiveDor.Cashier.Device;
using MiveDor.Cashier.Model.Event;
using MiveDor.Cashier.Service.Sale;

namespace MiveDor.Cashier.Service.NFC
{
    /// <summary>
    /// Show, pop or update, as chosen by the caller.
    /// </summary>
    public enum OperateType
    {
        Show,
        Pop,
        Update
    }
}
