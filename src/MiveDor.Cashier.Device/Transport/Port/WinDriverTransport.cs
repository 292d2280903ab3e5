/*
 * Sends data to a Windows-installed printer through the TSCSDK driver object, using
 * PortParam.PortName as the printer name. Open stores the peripheral type and parameters, and
 * every later operation runs through SpecifyHandler. That check permits only label and receipt
 * printers, requires parameters to be present, and throws NotSupportedException for other types.
 * Open must run before sending, closing or Custom, since they use the driver object it creates.
 */
using System;
using System.Text;
using TSCSDK;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Device.Transport.Peripheral;
using MiveDor.Cashier.Infrastructure.Validation;

namespace MiveDor.Cashier.Device.Transport.Port
{
    /// <summary>
    /// 通过Windows打印机口发送数据
    /// </summary>
    public class WinDriverTransport : AbstractPort
    {
        private driver _tsplDriver;
        private PeripheralType _peripheralType;
        private PortParam _portParam;

        protected override bool OpenInternal(PeripheralType peripheralType, PortParam portParam)
        {
            _peripheralType = peripheralType;
            _portParam = portParam;
            // A new driver object is created on each open, and the port is opened only when
            // driver_status reports true for the named printer, because && short-circuits.
            return SpecifyHandler(() =>
            {
                _tsplDriver = new driver();
                ValidationUtil.RequireNotEmpty(_portParam.PortName, "打印机名称不能为空");
                return _tsplDriver.driver_status(_portParam.PortName) &&
                       _tsplDriver.openport(_portParam.PortName);
            });
        }

        protected override void CloseInternal()
        {
            SpecifyHandler(() =>
            {
                ValidationUtil.RequireNotNull(_portParam, "端口参数不能为空");
                _tsplDriver.closeport();
                return true;
            });
        }

        public override bool SendData(byte[] data)
        {
            // Bytes go through the NOCRLF send call as they are, and the driver's result is
            // returned.
            return SpecifyHandler(() => { return _tsplDriver.sendcommandNOCRLF(data); });
        }

        public override bool SendData(string data)
        {
            ValidationUtil.RequireNotNull(data, "发送的数据不能为空");
            ValidationUtil.RequireNotNull(DataEncoding, "请指定默认字符编码");
            var encodingData = DataEncoding.GetBytes(data);
            return SendData(encodingData);
        }

        public override bool SendData(string data, Encoding encoding)
        {
            ValidationUtil.RequireNotNull(data, "发送的数据不能为空");
            ValidationUtil.RequireNotNull(encoding, "请指定默认字符编码");
            var encodingData = encoding.GetBytes(data);
            return SendData(encodingData);
        }

        /// <summary>
        /// Hands the driver object to the caller's operation for direct use, under the same
        /// printer-type check.
        /// </summary>
        public override void Custom(Action<object> operation)
        {
            SpecifyHandler(() =>
            {
                operation.Invoke(_tsplDriver);
                return true;
            });
        }

        /// <summary>
        /// Runs the action only for printer types, after requiring port parameters; its result
        /// becomes the caller's result.
        /// </summary>
        private T SpecifyHandler<T>(Func<T> printerAction)
        {
            if (IsPrinter())
            {
                ValidationUtil.RequireNotNull(_portParam, "端口参数不能为空");
                return printerAction();
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        private bool IsPrinter()
        {
            return _peripheralType == PeripheralType.LabelPrinter ||
                   _peripheralType == PeripheralType.ReceiptPrinter;
        }
    }
}
