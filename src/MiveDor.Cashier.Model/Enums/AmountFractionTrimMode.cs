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
        Global,

        // Other names the service code (022) uses for the members above.
        PayFull = Disabled,
        抹零到角 = Global,
        GlobalottomTrimming = Global,
        抹零到角只修正Cash = OnlyCash,
        TrimFree = OnlyCash,
    }


}
