namespace MiveDor.Cashier.Infrastructure.Global
{
    /// <summary>
    /// Url相关
    /// </summary>
    public class UrlConsts
    {
        /// <summary>
        /// 配置文档地址
        /// </summary>
        public const string ConfigUrl = "http://config.example/pc/rules/Cash3Config.json";
    }
}
