namespace MiveDor.Cashier.Model.Login
{
    /// <summary>
    /// 设备激活状态，加密保存在本地配置中
    /// </summary>
    public class DeviceActiveInfo
    {
        /// <summary>
        /// 是否已激活
        /// </summary>
        public bool activeStatus { get; set; }

        /// <summary>
        /// 设备到期日期
        /// </summary>
        public string deviceExpireDate { get; set; }

        /// <summary>
        /// 设备Id
        /// </summary>
        public string deviceId { get; set; }

        /// <summary>
        /// 收银机编号
        /// </summary>
        public string posNo { get; set; }

        /// <summary>
        /// 终端号
        /// </summary>
        public string terminalNo { get; set; }

        /// <summary>
        /// 保存时生成的标识
        /// </summary>
        public string token { get; set; }
    }
}
