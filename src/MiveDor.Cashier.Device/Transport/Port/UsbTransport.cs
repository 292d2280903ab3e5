/*
 * Sends bytes to a USB printer through the UsbOperation library; only label and receipt printer
 * types can be opened, and the first USB printer found is the one linked. String sends are encoded
 * with DataEncoding or the given encoding and go through the byte send, which checks the array and
 * passes its full length. Custom does nothing.
 */
using System;
using System.Text;
using NLog;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Device.Transport.Peripheral;
using MiveDor.Cashier.Infrastructure.Validation;
using libUsbContorl;

namespace MiveDor.Cashier.Device.Transport.Port
{
    /// <summary>
    /// 通过USB口发送数据
    /// </summary>
    public class UsbTransport : AbstractPort
    {
        private readonly UsbOperation _usbOperation = new UsbOperation();
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        protected override bool OpenInternal(Peripheral.PeripheralType deviceType, PortParam portParam)
        {
            if (IsPrinter(deviceType))
            {
                // Opening fails when no printer is found or the reported count is zero or less;
                // otherwise index 0 is linked, so with several printers the first one is used.
                if (!_usbOperation.FindUSBPrinter()
                    || _usbOperation.USBPortCount <= 0)
                {
                    return false;
                }

                return _usbOperation.LinkUSB(0);
            }

            // Any other peripheral type, including None, is refused.
            return false;
        }

        private static bool IsPrinter(Peripheral.PeripheralType deviceType)
        {
            return deviceType == Peripheral.PeripheralType.LabelPrinter ||
                   deviceType == Peripheral.PeripheralType.ReceiptPrinter;
        }

        protected override void CloseInternal()
        {
            _usbOperation.CloseUSBPort();
        }

        public override bool SendData(byte[] data)
        {
            ValidationUtil.RequireNotNull(data, "发送的数据不能为空");
            // The payload is decoded for the log only when debug logging is on, so the decoding
            // cost is skipped otherwise.
            if (_logger.IsDebugEnabled)
            {
                _logger.Debug("<usb> send data:" + DataEncoding.GetString(data));
            }

            return _usbOperation.SendData2USB(data, data.Length);
        }

        public override bool SendData(string data)
        {
            ValidationUtil.RequireNotNull(data, "发送的数据不能为空");
            ValidationUtil.RequireNotNull(DataEncoding, "请指定默认字符编码");
            return SendData(DataEncoding.GetBytes(data));
        }

        public override bool SendData(string data, Encoding encoding)
        {
            ValidationUtil.RequireNotNull(encoding, "encoding参数不能为空");
            _logger.Debug("<usb> send data:" + data);
            return SendData(encoding.GetBytes(data));
        }

        public override void Custom(Action<object> operation)
        {
            
        }
    }
}
