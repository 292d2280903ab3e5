using System;

namespace MiveDor.Cashier.Device.Transport.Model
{
    /// <summary>
    /// 传输层收到数据事件参数类
    /// </summary>
    public class PortDataReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// 收到的数据
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// 以字符串形式展现的收到的数据
        /// </summary>
        public string DataString { get; set; }
    }
}
