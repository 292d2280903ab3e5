using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.Sys.Ai
{
    /// <summary>
    /// AI识别设置，以Json保存在本地配置中
    /// </summary>
    public class AiSetting
    {
        /// <summary>
        /// 是否启用AI识别
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// AI识别服务商
        /// </summary>
        public AiVendor Vendor { get; set; }
    }
}
