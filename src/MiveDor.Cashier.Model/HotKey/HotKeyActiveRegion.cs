namespace MiveDor.Cashier.Model.HotKey
{
    /// <summary>
    /// 快捷键生效区域
    /// </summary>
    public enum HotKeyActiveRegion
    {
        /// <summary>
        /// None (0) is the default, before Home (1) and Pay (2).
        /// </summary>
        None = 0,

        /// <summary>
        /// 收银主页
        /// </summary>
        Home = 1,

        /// <summary>
        /// 结算页
        /// </summary>
        Pay = 2,
    }
}
