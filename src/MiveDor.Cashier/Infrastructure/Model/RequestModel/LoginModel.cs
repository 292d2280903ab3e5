namespace MiveDor.Cashier.Infrastructure.Model.RequestModel
{
    /// <summary>
    /// 收款机登录请求（account/poslogin）
    /// </summary>
    public class LoginModel
    {
        /// <summary>
        /// 商户号
        /// </summary>
        public string tenantCode { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string loginName { get; set; }

        /// <summary>
        /// 密码摘要
        /// </summary>
        public string pwd { get; set; }

        /// <summary>
        /// 毫秒时间戳
        /// </summary>
        public string timestamp { get; set; }

        /// <summary>
        /// 随机串
        /// </summary>
        public string nonce { get; set; }

        /// <summary>
        /// 签名
        /// </summary>
        public string sign { get; set; }

        /// <summary>
        /// 计算机名
        /// </summary>
        public string computerName { get; set; }

        public string piCpu { get; set; }

        public string piMac { get; set; }

        /// <summary>
        /// 设备唯一标识
        /// </summary>
        public string uniqueId { get; set; }

        /// <summary>
        /// 主板序列号
        /// </summary>
        public string masterLeaf { get; set; }

        public string hardDisk { get; set; }

        /// <summary>
        /// 操作系统位数，32或64
        /// </summary>
        public int osBits { get; set; }

        /// <summary>
        /// 只允许登录上次的门店时，上次登录的门店id
        /// </summary>
        public long? targetLoginStoreId { get; set; }

        /// <summary>
        /// 只允许登录上次的门店时，上次登录的商户id
        /// </summary>
        public long? targetLoginTenantId { get; set; }
    }
}
