namespace MiveDor.Cashier.Infrastructure.Global
{
    /// <summary>
    /// 称重单位
    /// </summary>
    public static class WeightUnits
    {
        /// <summary>
        /// 千克
        /// </summary>
        public const string Kilo = "kg";

        /// <summary>
        /// 斤
        /// </summary>
        public const string Jin = "斤";

        /// <summary>
        /// 市斤
        /// </summary>
        public const string ShiJin = "市斤";

        /// <summary>
        /// 471标准斤 500g
        /// </summary>
        public const string Unit500g = "500g";

        /// <summary>
        /// 50g
        /// </summary>
        public const string Unit50g = "50g";
    }
}
