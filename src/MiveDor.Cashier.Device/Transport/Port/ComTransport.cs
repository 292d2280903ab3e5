/*
 * Opens a serial port from PortParam and turns its receive events into OnDataReceived
 * notifications. It notifies once per read, or, when ReadIntervalMillisecond is positive, once
 * after the line has been quiet for that interval. Received bytes also collect in a list that
 * ReadAll drains and BytesToRead reports. The receive handler, the interval task and ReadAll all
 * lock the instance around that list. Open must succeed before SendData writes anything.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using MiveDor.Cashier.Device.Transport.Extensions;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Validation;

namespace MiveDor.Cashier.Device.Transport.Port
{
    /// <summary>
    /// 通过COM端口发送数据
    /// </summary>
    public class ComTransport : AbstractPort
    {
        private const string LogTag = "<COMPort>";
        private static readonly Logger s_logger = LogManager.GetCurrentClassLogger();

        private readonly List<byte> _bufferList = new List<byte>();
        private SerialPort _serialPort;
        private const int DefaultBufferSize = 1024;
        private int _bufferSize;
        /// <summary>
        /// Mirror of _bufferList.Count kept for the BytesToRead property, reset to zero whenever
        /// the list is drained.
        /// </summary>
        private int _bytesToRead;

        private long _traceReceiveCounter = 1;
        private DateTime _traceLastReceiveTime = DateTime.MinValue;
        private PortParam _portParam;
        private int _readIntervalMillisecond;

        /// <summary>
        /// Cancels the pending interval-mode flush; it is replaced on each arrival of data, so only
        /// the latest quiet period ends in a notification.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();

        public override bool CanReceiveData => true;

        public override int BytesToRead => _bytesToRead;

        protected override bool OpenInternal(Peripheral.PeripheralType peripheralType = Peripheral.PeripheralType.None,
            PortParam portParam = null)
        {
            _portParam = portParam;
            ValidationUtil.RequireNotNull(portParam, "请指定COM口参数");
            SerialPort.GetPortNames();
            if (SerialPortHelper.IsPortNameNotExists(portParam.PortName))
            {
                s_logger.Warn($"端口{portParam.PortName}不存在");
                return false;
            }

            // The SerialPort and buffer size are set up only when no port object exists yet; later
            // opens reuse the existing instance and its settings, and a non-positive
            // ReadBufferSize falls back to 1024 bytes.
            if (_serialPort == null)
            {
                _bufferSize = portParam.ReadBufferSize > 0 ? portParam.ReadBufferSize : DefaultBufferSize;
                _serialPort = new SerialPort(portParam.PortName, portParam.ComBaudRate, portParam.ComParity,
                    portParam.ComDataBits, portParam.ComStopBits);

                s_logger.Info(
                    $"{LogTag}创建新COM口[{portParam.PortName} {portParam.ComBaudRate} {portParam.ComParity} {portParam.ComDataBits} {portParam.ComStopBits}]");
            }

            // The handler is attached on every open, so a reopen must first detach it, as SendData
            // does, or events would be raised twice.
            _serialPort.DataReceived += _serialPort_DataReceived;
            _serialPort.Open();
            _readIntervalMillisecond = portParam.ReadIntervalMillisecond;
            s_logger.Info($"{LogTag}{portParam.PortName}已打开");

            return true;
        }

        private void _serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (_serialPort == null || !_serialPort.IsOpen)
            {
                s_logger.Warn("<COMPort>已进入数据接收事件，但当前端口却未打开！非预期状态，程序中可能存在逻辑错误。");
                return;
            }


            byte[] buffer;
            // Reading the count and the bytes under the same lock as ReadAll keeps a drain from
            // interleaving with an append.
            lock (this)
            {
                int num = _serialPort.BytesToRead;

                if (num == 0)
                {
                    return;
                }

                buffer = new byte[num];
                _serialPort.Read(buffer, 0, num);
                if (_readIntervalMillisecond > 0)
                {
                    _bufferList.AddRange(buffer);
                    _bytesToRead = _bufferList.Count;
                }
                else
                {
                    // Without interval reading, overflow empties the list before appending: with a
                    // 1024-byte buffer holding 1000 bytes, a 50-byte read clears it and leaves 50.
                    if (_bufferList.Count + buffer.Length > _bufferSize)
                    {
                        _bufferList.Clear();
                        if (s_logger.IsTraceEnabled)
                        {
                            s_logger.Trace(
                                $"{LogTag}数据超出了缓冲区大小，数据被截断。_bufferList.Count({_bufferList.Count}) + buffer.Length({buffer.Length}) > _bufferSize({_bufferSize})");
                        }
                    }

                    // A single read larger than the buffer stays out of the list, though it is
                    // still passed to the notification below.
                    if (buffer.Length <= _bufferSize)
                    {
                        _bufferList.AddRange(buffer);
                        _bytesToRead = _bufferList.Count;
                    }
                    else
                    {
                        s_logger.Warn(
                            $"{LogTag}单次接收的数据[{buffer.Length} bytes]超过了缓冲区大小[{_bufferSize} bytes]，本次数据将被抛弃，请适当加大缓冲区大小");
                    }
                }
            }

            // 间隔读时，当收到数据时，重新计算间隔时间
            // 从当前时间开始等待间隔时间后，超时表示接收结束
            if (_readIntervalMillisecond > 0)
            {
                // Each arrival cancels the previous delay and starts a new one, so with a 50 ms
                // interval, reads at 0 ms and 30 ms give one notification near 80 ms carrying
                // both.
                _cts?.Cancel();
                _cts = new CancellationTokenSource();
                Task.Run(async () =>
                {
                    var token = _cts.Token;
                    // A cancelled delay throws here, ending the superseded task without notifying.
                    await Task.Delay(_readIntervalMillisecond, token);
                    token.ThrowIfCancellationRequested();

                    var readBuffer = new List<byte>();
                    lock (this)
                    {
                        // The list is copied and emptied under the lock, so bytes arriving during
                        // notification start a new batch.
                        readBuffer = _bufferList.AdaptClone();
                        _bufferList.Clear();
                        _bytesToRead = 0;
                    }

                    NotifyDataReceivedAsync(new PortDataReceivedEventArgs
                    {
                        Data = readBuffer.ToArray(),
                        DataString = DataEncoding.GetString(readBuffer.ToArray())
                    });
                }, _cts.Token);
                return;
            }

            // Immediate mode notifies with only the bytes from this read, whatever the list holds.
            NotifyDataReceivedAsync(new PortDataReceivedEventArgs
            {
                Data = buffer,
                DataString = DataEncoding.GetString(buffer)
            });
        }

        /// <summary>
        /// Closing also disposes the SerialPort; nothing is done when the port is already closed or
        /// was never created.
        /// </summary>
        protected override void CloseInternal()
        {
            if (_serialPort?.IsOpen ?? false)
            {
                _serialPort.Close();
                _serialPort.Dispose();
                if (s_logger.IsDebugEnabled)
                {
                    s_logger.Debug($"{LogTag}{_serialPort.PortName}已关闭");
                }
            }
        }

        public override void Custom(Action<object> operation)
        {
        }

        public override bool SendData(byte[] data)
        {
            if (IsOpen)
            {
                try
                {
                    // If the transport still counts as open but the port has closed, the handler
                    // is detached and the port reopened with the last parameters before writing;
                    // any failure is logged and returned as false.
                    if (!_serialPort.IsOpen)
                    {
                        _serialPort.DataReceived -= _serialPort_DataReceived;
                        OpenInternal(portParam: _portParam);
                    }

                    _serialPort.Write(data, 0, data.Length);
                }
                catch (Exception exp)
                {
                    s_logger.Error(exp, "发送串口数据失败");
                    return false;
                }
            }

            // When the transport was never opened nothing is written and false is returned.
            return IsOpen;
        }

        public override bool SendData(string data)
        {
            return SendData(data, DataEncoding);
        }

        public override bool SendData(string data, Encoding encoding)
        {
            return SendData(encoding.GetBytes(data));
        }

        /// <summary>
        /// Returns everything buffered so far and empties the list, which also resets BytesToRead
        /// to zero.
        /// </summary>
        public override byte[] ReadAll()
        {
            lock (this)
            {
                var retList = _bufferList.ToArray();
                _bufferList.Clear();
                _bytesToRead = 0;
                return retList;
            }
        }
    }
}
