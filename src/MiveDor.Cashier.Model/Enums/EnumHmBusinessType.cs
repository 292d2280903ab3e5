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
        TerminalPara = 4,

        // Chinese names used by the campus-card (Haima) screens for the same codes. A card or
        // scan payment reply is Pay (the device reports no other pay code); 扫码 is given the
        // other pay code so that "刷卡 or 扫码" stays two distinct constants.
        支付 = Pay,
        刷卡 = Pay,
        扫码 = PayHasGoods,
        交易取消 = CancelPay,
        获取终端参数 = TerminalPara
    }
}
