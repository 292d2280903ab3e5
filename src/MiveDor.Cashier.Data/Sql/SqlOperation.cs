namespace MiveDor.Cashier.Data.Sql
{
    /// <summary>
    /// SQL操作类型
    /// </summary>
    public enum SqlOperation
    {
        /// <summary>
        /// 未指定类型
        /// </summary>
        Unspecified = 0,

        /// <summary>
        /// 插入
        /// </summary>
        Insert = 1,

        /// <summary>
        /// 更新
        /// </summary>
        Update = 2,

        /// <summary>
        /// 删除
        /// </summary>
        Delete = 3,

        /// <summary>
        /// 查询
        /// </summary>
        Select = 4,

        /// <summary>
        /// 计数
        /// </summary>
        Count = 5
    }
}
