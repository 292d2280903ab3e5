namespace Product.Model
{
    /// <summary>
    /// 联网商品公共模型
    /// </summary>
    public class ProductRequestBase
    {
        /// <summary>
        /// 接口版本:1.0.0
        /// </summary>
        public string api_ver { get; set; }
        /// <summary>
        /// 签名方式:MD5
        /// </summary>
        public string sign_type { get; set; }
        /// <summary>
        /// 终端号
        /// </summary>
        public string terminal_no { get; set; }
        /// <summary>
        /// 设备号
        /// </summary>
        public string pos_no { get; set; }
        /// <summary>
        /// 交易号
        /// </summary>
        public string trace_no { get; set; }
        /// <summary>
        /// 员工ID
        /// </summary>
        public string user_id { get; set; }
        /// <summary>
        /// 系统编号
        /// </summary>
        public string sys_no { get; set; }
        /// <summary>
        /// 自定义数据
        /// </summary>
        public string data { get; set; }
        /// <summary>
        /// 签名
        /// </summary>
        public string key_sign { get; set; }
    }
}
