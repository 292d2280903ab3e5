namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 限定时间类型
    /// </summary>
    public enum TimeLimitType
    {
        /// <summary>
        /// 永久（无限制）
        /// </summary>
        Forever = 0,

        /// <summary>
        /// 限定期限
        /// </summary>
        Limited = 1,

        // Other names the service code (022) uses for the members above.
        Date = Limited,
    }
}
