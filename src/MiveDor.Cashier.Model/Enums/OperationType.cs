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
        Audit,
        /// <summary>
        /// 勾选（组合支付选项被选中）
        /// </summary>
        Checked,
        /// <summary>
        /// 取消勾选（组合支付选项被取消）
        /// </summary>
        Invalid
    }
}
