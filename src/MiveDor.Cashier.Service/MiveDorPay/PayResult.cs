namespace MiveDor.Cashier.Service.MiveDorPay
{
    /// <summary>
    /// Outcome class of a pay request. Paying and Unknown both mean poll again, Final means stop,
    /// and a deserialisation failure means the customer swipes again.
    /// </summary>
    internal enum PayResult
    {
        /// <summary>
        /// 没有任何返回
        /// </summary>
        Empty,
        /// <summary>
        /// 请求结果无法解析，它们直接指示用户再次刷卡支付
        /// </summary>
        DesializationFailed,
        /// <summary>
        /// 支付中，指示用户查询支付结果
        /// </summary>
        Paying,
        /// <summary>
        /// 最终结果，支付成功或者支付明确失败，无需再次轮询
        /// </summary>
        Final,

        /// <summary>
        /// “unknown”状态也要轮询，它会翻译成“支付中“
        /// </summary>
        Unknown
    }
}
