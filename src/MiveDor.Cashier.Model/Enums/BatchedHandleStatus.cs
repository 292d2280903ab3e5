namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 批量处理状态
    /// </summary>
    public enum BatchedHandleStatus
    {
        /// <summary>
        /// 待处理
        /// </summary>
        Pending=0,
        /// <summary>
        /// 部分处理
        /// </summary>
        Partial=1,
        /// <summary>
        /// 全部已处理
        /// </summary>
        AllHandled=2,
        /// <summary>
        /// 已终止
        /// </summary>
        Terminated=3,
    }
}
