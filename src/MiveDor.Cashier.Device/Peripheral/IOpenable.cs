/*
 * Contract for a peripheral that is opened with port parameters and closed again.
 */
using MiveDor.Cashier.Device.Transport.Model;

namespace MiveDor.Cashier.Device.Peripheral
{
    public interface IOpenable
    {
        bool IsOpen { get; }
        bool Open(PortParam portParam);
        void Close();
    }
}
