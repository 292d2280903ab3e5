namespace MiveDor.Cashier.Model.Peripheral.Port
{
    /// <summary>
    /// COM信息
    /// </summary>
    public class ComInfo
    {
        /// <summary>
        /// 端口号
        /// </summary>
        public string PortName { get; set; }
        /// <summary>
        /// 波特率
        /// </summary>
        public int baundRate { get; set; }
        /// <summary>
        /// 校验码
        /// </summary>
        public int parity { get; set; }
        /// <summary>
        /// 停止位
        /// </summary>
        public int stopBits { get; set; } = 1;

        /// <summary>
        /// 数据位
        /// </summary>
        public int dataBits { get; set; } = 8;


    }
}
