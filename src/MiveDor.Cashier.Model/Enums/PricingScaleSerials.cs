namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 计价秤序列
    /// </summary>
    public enum PricingScaleSerials
    {
        /// <summary>
        /// 中崎
        /// </summary>
        ZhongQi = 30
    }
}
