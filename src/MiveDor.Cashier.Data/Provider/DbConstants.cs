namespace MiveDor.Cashier.Data.Provider
{
    /// <summary>
    /// 数据库常用的常量
    /// </summary>
    public static class DbConstants
    {
        /// <summary>
        /// 数据库文件路径
        /// </summary>
        public const string DbFilePath = @"data/db/pos.db";
    }
}
