using System;
using System.Text;
using System.Threading.Tasks;
using MiveDor.Cashier.Device.Transport.Model;

namespace MiveDor.Cashier.Device.Transport.Port
{
    /// <summary>
    /// 抽象物理端口
    /// </summary>
    public abstract class AbstractPort : IDataTransport
    {
        private static readonly object s_locker = new object();
        private bool _isOpen;

        /// <summary>
        /// 当前IDataTransport是否已经打开
        /// </summary>
        public bool IsOpen => _isOpen;

        /// <summary>
        /// 输出参数执行打开操作
        /// </summary>
        /// <param name="peripheralType">外设类型</param>
        /// <param name="portParam">端口参数</param>
        /// <returns>是否打开</returns>
        protected abstract bool OpenInternal(Peripheral.PeripheralType peripheralType = Peripheral.PeripheralType.None,
            PortParam portParam = null);

        /// <summary>
        /// Only transports that override this to true raise OnDataReceived; the base never does.
        /// </summary>
        public virtual bool CanReceiveData => false;

        public event DataReceivedEventHandler OnDataReceived;

        /// <summary>
        /// 打开当前IDataTransport
        /// </summary>
        /// <param name="peripheralType">外设类型</param>
        /// <param name="portParam">端口参数</param>
        /// <returns>是否打开</returns>
        public bool Open(Peripheral.PeripheralType peripheralType = Peripheral.PeripheralType.None,
            PortParam portParam = null)
        {
            // A second Open on an open port returns true without calling OpenInternal again, so
            // new peripheral type or port parameters are ignored until Close.
            if (_isOpen)
            {
                return true;
            }

            // The lock is static, so opens of every port instance in the process run one at a
            // time; the IsOpen check above sits outside it.
            lock (s_locker)
            {
                _isOpen = OpenInternal(peripheralType, portParam);
                return _isOpen;
            }
        }

        /// <summary>
        /// 关闭当前IDataTransport
        /// </summary>
        public void Close()
        {
            if (_isOpen)
            {
                // CloseInternal runs only when the last open succeeded, but the flag is cleared
                // either way.
                CloseInternal();
            }

            _isOpen = false;
        }

        /// <summary>
        /// 执行关闭操作
        /// </summary>
        protected abstract void CloseInternal();

        /// <summary>
        /// 自定义内核层级操作
        /// </summary>
        /// <param name="operation">
        ///     通过operation参数获取DriverKernel并由开发人员进行操作
        /// </param>
        public abstract void Custom(Action<object> operation);

        /// <summary>
        /// 向当前IDataTransport发送数据
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns>是否成功</returns>
        public abstract bool SendData(byte[] data);

        /// <summary>
        /// 向当前IDataTransport发送文本数据
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns>是否成功</returns>
        public abstract bool SendData(string data);

        /// <summary>
        /// 向当前IDataTransport发送文本数据
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="encoding">编码方式</param>
        /// <returns>是否成功</returns>
        public abstract bool SendData(string data, Encoding encoding);

        /// <summary>
        ///     传输层默认使用的字符编码
        /// </summary>
        public Encoding DataEncoding { get; set; } = Encoding.UTF8;

        /// <summary>
        /// Handlers run on a thread-pool thread, so they must
        /// not assume the caller's thread or any ordering between two notifications.
        /// </summary>
        protected void NotifyDataReceivedAsync(PortDataReceivedEventArgs eventArgs)
        {
            Task.Run(() => OnDataReceived?.Invoke(this, eventArgs));
        }

        /// <summary>
        /// Transports that do not buffer input throw here; check CanReceiveData before calling.
        /// </summary>
        public virtual byte[] ReadAll()
        {
            throw new NotSupportedException();
        }

        public virtual int BytesToRead => 0;
    }
}
