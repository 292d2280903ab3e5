namespace MiveDor.Cashier.Client.Business
{
    /// <summary>
    /// 本地配置的键
    /// </summary>
    public static class BusConstant
    {
        /// <summary>
        /// 常用菜单
        /// </summary>
        public const string AppConfig_CommonMenu = "AppConfig_CommonMenu";
    }
}
