namespace MiveDor.Cashier.Infrastructure.Global
{
    /// <summary>
    /// Price相关
    /// </summary>
    public class PriceConst
    {
        /// <summary>
        /// 金额小数位数
        /// </summary>
        public const int AmountScale = 2;
        /// <summary>
        /// 金额保留几位小数
        /// </summary>
        public const string AmountFormat = "0.00";

        /// <summary>
        /// 价格小数位数
        /// </summary>
        public const int PriceScale = 2;
        /// <summary>
        /// 价格保留几位小数
        /// </summary>
        public const string PriceFormat = "0.00";

        /// <summary>
        /// 数量小数位数
        /// </summary>
        public const int QuantityScale = 3;
        /// <summary>
        /// 数量保留几位小数
        /// </summary>
        public const string QuantityFormat = "0.000";
    }
}
