using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.Product;

namespace MiveDor.Cashier.Model.Common.Extensions
{
    public static class DecimalExtensions
    {
        /// <summary>
        /// 数量的位数校正
        /// </summary>
        /// <param name="value">数量数值</param>
        /// <returns></returns>
        public static decimal ToAmount(this decimal value)
        {
            // This routes to the same rounding as the method name suggests, not to the quantity
            // rounding used by ToQuantity.
            return PriceHelper.RoundAmount(value);
        }

        /// <summary>
        /// 数量的位数校正后的字符串（三位）
        /// </summary>
        /// <param name="value">商品价格</param>
        /// <returns></returns>
        public static string ToAmountString(this decimal value)
        {
            return PriceHelper.RoundAmount(value).ToString();
        }

        /// <summary>
        /// 金额的位数校正（两位）
        /// </summary>
        /// <param name="value">金额数值</param>
        /// <returns></returns>
        public static decimal ToPrice(this decimal value)
        {
            return PriceHelper.RoundPrice(value);
        }

        /// <summary>
        /// 金额的位数校正后的字符串（两位）
        /// </summary>
        /// <param name="value">商品价格</param>
        /// <returns></returns>
        public static string ToPriceString(this decimal value)
        {
            return PriceHelper.RoundPrice(value).ToString();
        }

        /// <summary>
        /// 数量的位数校正（三位）
        /// </summary>
        /// <param name="value">数量数值</param>
        /// <returns></returns>
        public static decimal ToQuantity(this decimal value)
        {
            return PriceHelper.RoundQuantity(value);
        }

        /// <summary>
        /// 数量的位数校正后的字符串（三位）
        /// </summary>
        /// <param name="value">数量</param>
        /// <returns></returns>
        public static string ToQuantityString(this decimal value)
        {
            return PriceHelper.RoundQuantity(value).ToString();
        }

        /// <summary>
        /// 保留有效位数的字符串（自动式， 可转换为百分比使用）
        /// </summary>
        /// <param name="value">数量</param>
        /// <returns></returns>
        public static string KeepSignificantString(this decimal value)
        {
            // Keeps at most three decimals and drops trailing zeros: 12.3450 becomes "12.345" and
            // 2.5000 becomes "2.5".
            return value.ToString("0.###");
        }

        public static decimal KeepSignificant(this decimal value)
        {
            // This round-trips through a string, so the result is rounded to three decimals, such
            // as 1.23456 to 1.235.
            return KeepSignificantString(value).ToDecimal();
        }

    }
}
