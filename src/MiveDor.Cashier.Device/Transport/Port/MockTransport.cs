/*
 * Stands in for a real transport: opening, closing, custom calls and every send only write a log
 * line, and open and each send report success without touching any device. Byte sends are logged
 * as text decoded with DataEncoding, while string sends log the string as given and ignore any
 * encoding argument.
 */
using System;
using System.Text;
using NLog;
using MiveDor.Cashier.Device.Transport.Model;

namespace MiveDor.Cashier.Device.Transport.Port
{
    /// <summary>
    /// 模拟通讯层
    /// </summary>
    public class MockTransport : AbstractPort
    {
        private static readonly Logger s_logger = LogManager.GetCurrentClassLogger();

        protected override void CloseInternal()
        {
            s_logger.Info("<MockPort> port close");
        }

        public override void Custom(Action<object> operation)
        {
            s_logger.Info("<MockPort> call Custom");
        }

        protected override bool OpenInternal(Peripheral.PeripheralType peripheralType = Peripheral.PeripheralType.None,
            PortParam portParam = null)
        {
            s_logger.Info("<MockPort> port open");
            // Returning true lets Open mark the transport open so callers can go on to send.
            return true;
        }

        public override bool SendData(byte[] data)
        {
            s_logger.Info("<MockPort> send data: " + DataEncoding.GetString(data));
            return true;
        }

        public override bool SendData(string data)
        {
            s_logger.Info("<MockPort> send data: " + data);
            return true;
        }

        public override bool SendData(string data, Encoding encoding)
        {
            s_logger.Info("<MockPort> send data: " + data);
            return true;
        }
    }
}
