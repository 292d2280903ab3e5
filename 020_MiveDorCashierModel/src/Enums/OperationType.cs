namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 操作类型
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// Positional values; append Audit-style additions at the end.
        /// </summary>
        Create,
        Update,
        Save,
        Delete,
        Test,
        /// <summary>
        /// 审核
        /// </summary>
        Audit
    }
}
