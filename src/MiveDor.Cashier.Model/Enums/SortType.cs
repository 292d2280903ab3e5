namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 排序类型
    /// </summary>
    public enum SortType
    {
        /// <summary>
        /// 无
        /// </summary>
        Default = 0,

        /// <summary>
        /// 降序
        /// </summary>
        Desc = 1,

        /// <summary>
        /// 升序
        /// </summary>
        Asc = 2
    }
}
