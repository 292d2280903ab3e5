/*
 * Drives a customer-facing display over a serial transport. DisplayData checks the settings, opens
 * the port on first use under a lock and sends a command built from the display type and text;
 * DisplayDataAsync does the same on the thread pool. The transport stays open between calls and is
 * shared by every caller of the single Instance. Close drops it, so the next display reopens with
 * the current PortName, BaudRate and CheckType.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading.Tasks;
using NLog;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Device.Transport;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Device.Transport.Peripheral;

namespace MiveDor.Cashier.Device.CustomerShow
{
    /// <summary>
    /// 客显(顾客显示屏)：经串口发送显示指令
    /// <para>ESC @ 复位，CLR(0CH) 清屏，ESC s n 点亮对应指示灯，ESC Q A 数据 CR 显示数据</para>
    /// </summary>
    public class CustomerShowUtils
    {
        private static readonly Logger s_logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Lazy creates the single instance on first access, and by default only once even when
        /// threads race.
        /// </summary>
        private static readonly Lazy<CustomerShowUtils> s_instance = new Lazy<CustomerShowUtils>(() => new CustomerShowUtils());

        public static CustomerShowUtils Instance => s_instance.Value;

        /// <summary>
        /// Serialises DisplayData and Close, so one caller cannot close or replace _transport while
        /// another is sending.
        /// </summary>
        private readonly object _locker = new object();
        private IDataTransport _transport;

        private CustomerShowUtils()
        {
        }

        /// <summary>
        /// 是否启用客显
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 串口名称
        /// </summary>
        public string PortName { get; set; }

        /// <summary>
        /// 波特率
        /// </summary>
        public int BaudRate { get; set; } = 2400;

        /// <summary>
        /// 校验方式
        /// </summary>
        public SerialPortCheckType CheckType { get; set; } = SerialPortCheckType.无校验;

        /// <summary>
        /// 在后台发送显示内容(未启用或未设置串口时不发送)
        /// </summary>
        /// <param name="displayType">显示类型</param>
        /// <param name="data">显示的数据，如金额"12.50"</param>
        public Task DisplayDataAsync(CustomerDisplayType displayType, string data)
        {
            // Task.Run yields a Task<bool>, but the declared Task type hides the result; errors
            // are already caught and logged inside DisplayData.
            return Task.Run(() => DisplayData(displayType, data));
        }

        /// <summary>
        /// 发送显示内容
        /// </summary>
        /// <returns>是否已发送</returns>
        public bool DisplayData(CustomerDisplayType displayType, string data)
        {
            if (!IsEnabled || string.IsNullOrEmpty(PortName))
            {
                return false;
            }

            lock (_locker)
            {
                try
                {
                    if (!EnsureOpen())
                    {
                        s_logger.Warn($"客显串口{PortName}打开失败");
                        return false;
                    }
                    return _transport.SendData(BuildCommand(displayType, data));
                }
                catch (Exception ex)
                {
                    s_logger.Error(ex, "发送客显内容出错");
                    return false;
                }
            }
        }

        /// <summary>
        /// 关闭客显串口(更改设置后下次显示时按新设置打开)
        /// </summary>
        public void Close()
        {
            lock (_locker)
            {
                _transport?.Close();
                _transport = null;
            }
        }

        private bool EnsureOpen()
        {
            // An open transport is reused; a null or closed one is replaced by a new RS-232
            // transport opened with the current settings.
            if (_transport != null && _transport.IsOpen)
            {
                return true;
            }
            _transport = DataTransportFactory.GetTransport(PortType.Rs232);
            // CheckType is cast through int to Parity, so its values have to line up with
            // System.IO.Ports.Parity (0 none, 1 odd, 2 even).
            return _transport.Open(PeripheralType.CustomerShow, new PortParam
            {
                PortType = PortType.Rs232,
                PortName = PortName,
                ComBaudRate = BaudRate,
                ComParity = (Parity)(int)CheckType,
                ComDataBits = 8,
                ComStopBits = StopBits.One
            });
        }

        /// <summary>
        /// Clear only clears; every other type lights its indicator and shows the data, and
        /// Initial resets the display first with all indicators off.
        /// </summary>
        private static byte[] BuildCommand(CustomerDisplayType displayType, string data)
        {
            const byte ESC = 0x1B;
            const byte CLR = 0x0C;
            const byte CR = 0x0D;

            var bytes = new List<byte>();
            switch (displayType)
            {
                case CustomerDisplayType.Clear:
                    bytes.Add(CLR);
                    return bytes.ToArray();
                case CustomerDisplayType.Initial:
                    bytes.AddRange(new byte[] { ESC, (byte)'@' });
                    break;
                default:
                    bytes.AddRange(new byte[] { ESC, (byte)'s', GetIndicator(displayType) });
                    break;
            }
            // For example, Total with "12.50" gives ESC s 02, then ESC Q A, then the ASCII bytes
            // of 12.50, then CR.
            bytes.AddRange(new byte[] { ESC, (byte)'Q', (byte)'A' });
            // Encoding.ASCII turns any non-ASCII character into '?', and null data sends an empty
            // field.
            bytes.AddRange(Encoding.ASCII.GetBytes(data ?? ""));
            bytes.Add(CR);
            return bytes.ToArray();
        }

        /// <summary>
        /// 指示灯代码：单价01H 总计02H 收款04H 找零05H
        /// </summary>
        private static byte GetIndicator(CustomerDisplayType displayType)
        {
            switch (displayType)
            {
                case CustomerDisplayType.Price:
                    return 0x01;
                case CustomerDisplayType.Total:
                    return 0x02;
                case CustomerDisplayType.Recive:
                    return 0x04;
                case CustomerDisplayType.Change:
                    return 0x05;
                default:
                    // Any type not listed above gets 0x00.
                    return 0x00;
            }
        }
    }
}
