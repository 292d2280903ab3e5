namespace MiveDor.Cashier.Common.Config
{
    /// <summary>
    /// 程序信息
    /// </summary>
    public static class AppInfo
    {
        /// <summary>
        /// 程序名称，用作程序数据目录名
        /// </summary>
        public const string AppName = "MiveDor";
    }
}
