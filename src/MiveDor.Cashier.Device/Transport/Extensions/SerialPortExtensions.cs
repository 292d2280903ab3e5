/*
 * Checks whether a serial port name is among those the operating system currently reports, for
 * either a SerialPort instance or a bare name; the instance form delegates to the string form.
 */
using System;
using System.IO.Ports;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Device.Transport.Extensions
{
    public static class SerialPortExtensions
    {
        /// <summary>
        /// 检测当前操作系统上是否存在与port同名的端口
        /// </summary>
        /// <param name="serialPort">串口对象</param>
        /// <returns>存在则返回true，否则返回false</returns>
        public static bool IsPortNameExists(this SerialPort serialPort)
        {
            return serialPort != null && SerialPortHelper.IsPortNameExists(serialPort.PortName);
        }
    }

    public static class SerialPortHelper
    {
        public static bool IsPortNameExists(string portName)
        {
            // Matching ignores case, so "com3" matches a reported "COM3", and the port list is
            // fetched again on every call.
            return portName.IsNotNullAndEmpty() &&
                   Array.Exists(SerialPort.GetPortNames(),
                       (o) => string.Equals(o, portName, System.StringComparison.OrdinalIgnoreCase));
        }

        public static bool IsPortNameNotExists(string portName)
        {
            return !IsPortNameExists(portName);
        }
    }
}
