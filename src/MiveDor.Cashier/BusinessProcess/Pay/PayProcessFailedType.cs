namespace MiveDor.Cashier.BusinessProcess.Pay
{
    /// <summary>
    /// Result of a payment run; Success is the first member and so has the value 0.
    /// </summary>
    public enum PayProcessFailedType
    {
        /// <summary>
        /// 支付成功
        /// </summary>
        Success,

        /// <summary>
        /// 下单失败
        /// </summary>
        OrderedFailed,

        /// <summary>
        /// 无网络
        /// </summary>
        NetworkError,

        /// <summary>
        /// 线上支付，状态未明确
        /// </summary>
        Unknowed,
    }
}
