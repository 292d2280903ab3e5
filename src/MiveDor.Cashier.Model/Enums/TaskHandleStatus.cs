namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 任务处理状态
    /// </summary>
    public enum TaskHandleStatus
    {
        /// <summary>
        /// 新创建
        /// </summary>
        Created = -2,

        /// <summary>
        /// 不需要处理
        /// </summary>
        Needless = -1,

        /// <summary>
        /// 待处理
        /// </summary>
        Pending = 0,

        /// <summary>
        /// 处理成功
        /// </summary>
        Success = 1,

        /// <summary>
        /// 处理中
        /// </summary>
        Handling = 2,

        /// <summary>
        /// 处理失败
        /// </summary>
        Failed = 4,

        /// <summary>
        /// 未处理（同 Pending）
        /// </summary>
        NoHandle = Pending,

        /// <summary>
        /// 处理成功（同 Success）
        /// </summary>
        Succeeded = Success,

        // Other names the service code (022) uses for the members above.
        TaskExecuted = Success,
        UnCalculate = Pending,
    }
}
