namespace MiveDor.Cashier.Service.ServerApi
{
    /// <summary>
    /// 海博注册请求参数
    /// </summary>
    public class JalvoToActivationRequest
    {
        /// <summary>
        /// 商户授权码
        /// </summary>
        public string licenseCode { get; set; }
        /// <summary>
        /// 设备ID
        /// </summary>
        public long posId { get; set; }
        /// <summary>
        /// 设备唯一码
        /// </summary>
        public string uniqueId { get; set; }
    }
}
