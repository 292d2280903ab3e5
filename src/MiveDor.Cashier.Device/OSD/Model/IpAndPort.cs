namespace MiveDor.Cashier.Device.OSD.Model
{
    /// <summary>
    /// IP和端口
    /// </summary>
    public class IpAndPort
    {
        /// <summary>
        /// IP地址
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// 端口
        /// </summary>
        public int Port { get; set; }
    }
}
