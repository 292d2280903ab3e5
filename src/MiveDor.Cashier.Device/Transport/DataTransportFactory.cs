/*
 * Picks the IDataTransport implementation for a PortType and builds a new instance on every call,
 * so no transport object is shared between callers.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Device.Transport.Port;
using System;

namespace MiveDor.Cashier.Device.Transport
{
    public class DataTransportFactory
    {
        public static IDataTransport GetTransport(PortType portType)
        {
            if(portType == PortType.WinDll)
            {
                return new WinDriverTransport();
            }
            if (portType == PortType.LocalStream)
            {
                return new UsbTransport();
            }
            if (portType == PortType.Mock)
            {
                return new MockTransport();
            }
            if(portType == PortType.Rs232)
            {
                return new ComTransport();
            }
            // Any PortType value not matched by the four checks above ends here with
            // NotSupportedException instead of a null transport.
            throw new NotSupportedException();
        }
    }
}
