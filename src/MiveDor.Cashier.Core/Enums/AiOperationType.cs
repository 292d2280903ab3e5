namespace MiveDor.Cashier.Core.Enums
{
    /// <summary>
    /// AI 操作类型
    /// </summary>
    public enum AiOperationType
    {
        /// <summary>
        /// 默认
        /// </summary>
        Defalut = 0,
        /// <summary>
        /// 支付
        /// </summary>
        Pay = 1
    }
}
