namespace MiveDor.Cashier.Model.Sys
{
    /// <summary>
    /// 服务端的门店配置
    /// </summary>
    public class ServerSetting
    {
        /// <summary>
        /// 钱箱管控：1 为开启
        /// </summary>
        public int openCashboxControl { get; set; }
    }
}
