using MiveDor.Cashier.Device.OSD.Model;
using MiveDor.Cashier.Infrastructure.Invocation;

namespace MiveDor.Cashier.Device.OSD
{
    /// <summary>
    /// OSD销售额设备接口
    /// </summary>
    public interface IOsdDevice : IServiceManager
    {
        /// <summary>
        /// 最大行数
        /// </summary>
        int MaxLines { get; }

        /// <summary>
        /// 每行最大字节数
        /// </summary>
        int MaxLineBytes { get; }

        /// <summary>
        /// 是否已经打开
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Connection settings read by Connect and the display calls; assigning it does not open or
        /// reopen the device.
        /// </summary>
        OsdConfig Config { get; set; }

        /// <summary>
        /// 连接设备
        /// </summary>
        /// <param name="param"></param>
        void Connect(ConnectParam param);

        /// <summary>
        /// 关闭连接
        /// </summary>
        void Close(CloseParam param);

        /// <summary>
        /// 设置行数
        /// </summary>
        /// <param name="lines">1 ~ Display.MaxLines</param>
        void SetLines(int lines);

        void Clear(ClearParam param);
        void ShowText(AppendTextParam param);
    }
}
