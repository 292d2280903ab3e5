using System.IO.Ports;
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Device.Transport.Model
{
    /// <summary>
    /// 端口信息父类
    /// </summary>
    public class PortParam
    {
        /// <summary>
        /// 要进行操作的端口类型
        /// </summary>
        public PortType PortType { get; set; }

        /// <summary>
        /// 打印机控制语言类型
        /// </summary>
        public DriverLanguageType LanguageType { get; set; }

        #region 端口参数

        /// <summary>
        /// 端口名
        /// </summary>
        public string PortName { get; set; }

        // 串口波特率

        /// <summary>
        /// 波特率
        /// </summary>
        public int ComBaudRate { get; set; }

        /// <summary>
        /// 校验位
        /// </summary>
        public Parity ComParity { get; set; }

        /// <summary>
        /// 数据位
        /// </summary>
        public int ComDataBits { get; set; }

        /// <summary>
        /// 停止位
        /// </summary>
        public StopBits ComStopBits { get; set; }

        /// <summary>
        ///     接收缓冲区大小，以字节为单位；未设置时使用默认大小
        /// </summary>
        public int ReadBufferSize { get; set; }

        /// <summary>
        /// 间隔读方式，当指定了间隔读时，收到数据后等待本值指定的时间，期间无新数据则一次性通知收到的数据
        /// </summary>
        public int ReadIntervalMillisecond { get; set; }

    #endregion
    }
}
