/*
 * Port state and port kind for devices; aliases share base values, so any spelling parses to one
 * number.
 */
namespace MiveDor.Cashier.Common.Enums
{
    public enum PortStatus
    {
        /// <summary>
        /// default(PortStatus) is 0, which names no member.
        /// </summary>
        None = -1,
        Open = 1,
        Closed = 3,
    }

    public enum PortType
    {
        None = 0,
        SerialPort = 1,
        ParallelPort = 2,
        WlanPort = 3,
        USB = 4,
        Dll = 5,
        /// <summary>
        /// 模拟端口(不连接设备)
        /// </summary>
        Mock = 6,
        // 传输层和各设备用的其它写法，与上面同值
        Rs232 = SerialPort,
        Serial = SerialPort,
        ComPort8 = SerialPort,
        Usb = USB,
        LocalStream = USB,
        WinDll = Dll,
        DRIVE = Dll,
    }
}
