namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// The values 0 to 4 are explicit; None (0) is the default.
    /// </summary>
    public enum EnumHmBusinessType
    {
        None = 0,
        /// <summary>
        /// 执行支付扣费
        /// </summary>
        Pay = 1,
        /// <summary>
        /// 执行取消支付
        /// </summary>
        CancelPay = 2,
        /// <summary>
        /// 支付有购物车信息
        /// </summary>
        PayHasGoods = 3,
        /// <summary>
        /// 终端参数
        /// </summary>
        TerminalPara = 4
    }
}
