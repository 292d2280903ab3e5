/*
 * Holds one SerialPort at a time. Open replaces any current port with one built from the given
 * settings and hooks DataReceived, whose handler reads the waiting bytes and passes them to
 * ReceiveDataAction. Send and DiscardOutBuffer act only while the port is open. Close tears the
 * port down through CloseInternal, which a failed Open also uses, and then raises ClosePortAction
 * on the thread pool.
 */
using System;
using System.IO.Ports;
using System.Threading.Tasks;
using NLog;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 串口封装：按秤的配置打开串口，收到的数据通过ReceiveDataAction交给秤的解析
    /// </summary>
    public class SerialPortExtension
    {
        private static readonly Logger s_logger = LogManager.GetCurrentClassLogger();

        private SerialPort _serialPort;

        /// <summary>
        /// 收到数据(参数1：当前对象，参数2：收到的字节byte[])
        /// </summary>
        public Action<object, object> ReceiveDataAction;

        /// <summary>
        /// 端口关闭后(参数1：当前对象，参数2：null)；在线程池上调用，不阻塞Close
        /// </summary>
        public Action<object, object> ClosePortAction;

        /// <summary>
        /// 端口是否已打开
        /// </summary>
        public bool IsOpen => _serialPort != null && _serialPort.IsOpen;

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <param name="portName">端口名，如COM3</param>
        /// <param name="baudRate">波特率</param>
        /// <param name="dataBits">数据位</param>
        /// <param name="stopBits">停止位 枚举值 0=None; 1=1; 2=2; 3=1.5</param>
        /// <param name="parity">校验位 枚举值 无=0 奇校验=1 偶校验=2</param>
        /// <param name="handshake">握手协议名称，如None</param>
        /// <returns>是否打开</returns>
        public bool Open(string portName, int baudRate, int dataBits, int stopBits, int parity, string handshake)
        {
            // An open port is closed first, so the new settings take effect.
            if (_serialPort != null)
            {
                CloseInternal();
            }

            try
            {
                // stopBits and parity are cast straight to the System.IO.Ports enums, so 1 becomes
                // StopBits.One and 2 becomes Parity.Even. A value SerialPort rejects, such as stop
                // bits 0, throws and ends in the catch, returning false.
                _serialPort = new SerialPort(portName, baudRate, (Parity)parity, dataBits, (StopBits)stopBits);
                // A null or unknown handshake name falls back to Handshake.None; matching ignores
                // case, so "xonxoff" works.
                _serialPort.Handshake = Enum.TryParse(handshake, true, out Handshake value) ? value : Handshake.None;
                _serialPort.DataReceived += SerialPort_DataReceived;
                _serialPort.Open();
                s_logger.Info($"串口[{portName} {baudRate} {dataBits} {stopBits} {parity} {handshake}]已打开");
                return true;
            }
            catch (Exception ex)
            {
                s_logger.Error(ex, $"打开串口[{portName}]失败");
                // Disposes the half-built port and clears the field, so IsOpen is false after a
                // failed Open.
                CloseInternal();
                return false;
            }
        }

        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            byte[] buffer;
            try
            {
                // The field is copied because this event runs on a SerialPort worker thread while
                // Close may null _serialPort.
                var port = _serialPort;
                if (port == null || !port.IsOpen)
                {
                    return;
                }
                int count = port.BytesToRead;
                if (count <= 0)
                {
                    return;
                }
                buffer = new byte[count];
                int read = port.Read(buffer, 0, count);
                // Read may return fewer bytes than BytesToRead reported; trimming keeps unfilled
                // zero bytes away from ReceiveDataAction.
                if (read < count)
                {
                    Array.Resize(ref buffer, read);
                }
            }
            catch (Exception ex)
            {
                s_logger.Error(ex, "读取串口数据失败");
                return;
            }

            // The callback runs outside the try, so an exception from the parser is not logged
            // here.
            ReceiveDataAction?.Invoke(this, buffer);
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <returns>端口未打开或写入失败时返回false</returns>
        public bool Send(byte[] bytes)
        {
            if (!IsOpen)
            {
                return false;
            }
            try
            {
                _serialPort.Write(bytes, 0, bytes.Length);
                return true;
            }
            catch (Exception ex)
            {
                s_logger.Error(ex, "发送串口数据失败");
                return false;
            }
        }

        /// <summary>
        /// 丢弃输出缓冲区中尚未发送的数据
        /// </summary>
        public void DiscardOutBuffer()
        {
            if (IsOpen)
            {
                _serialPort.DiscardOutBuffer();
            }
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        public void Close()
        {
            // ClosePortAction fires only if a port object existed, so a second Close does not
            // raise it again.
            bool wasCreated = _serialPort != null;
            CloseInternal();
            if (wasCreated && ClosePortAction != null)
            {
                var action = ClosePortAction;
                // The delegate is captured first, so a later change to ClosePortAction does not
                // affect this call.
                Task.Run(() => action(this, null));
            }
        }

        private void CloseInternal()
        {
            var port = _serialPort;
            _serialPort = null;
            if (port == null)
            {
                return;
            }
            try
            {
                port.DataReceived -= SerialPort_DataReceived;
                if (port.IsOpen)
                {
                    port.Close();
                }
                port.Dispose();
            }
            catch (Exception ex)
            {
                s_logger.Error(ex, "关闭串口失败");
            }
        }
    }
}
