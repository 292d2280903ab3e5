namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 实收金额抹分模式
    /// </summary>
    public enum AmountFractionTrimMode
    {
        /// <summary>
        /// 禁用抹分
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// 仅限制现金抹分
        /// </summary>
        OnlyCash,

        /// <summary>
        /// 全局抹分
        /// </summary>
        Global
    }


}
