namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 电子称类型
    /// </summary>
    public enum ScaleDeviceType
    {
        /// <summary>
        /// 计理称，计价称，条打称
        /// </summary>
        AioScale = 0,

        /// <summary>
        /// 标签秤，条码称，计价称，chirpy条码称
        /// </summary>
        PricingScale = 1
    }
}
