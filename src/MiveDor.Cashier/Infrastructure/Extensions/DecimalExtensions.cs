/*
 * Extension wrappers that route decimal rounding, sign flipping, decimal-place counting and
 * yuan/fen conversion to NumberUtil and MoneyHelper. Only RemoveLastZero and GetInt do their own
 * work here.
 */
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Infrastructure.Helper;

namespace MiveDor.Cashier.Infrastructure.Extensions
{
    public static class DecimalExtensions
    {
        /// <summary>
        /// 去掉小数最后的0 去除小数点后的003.3900为3.39
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public static decimal RemoveLastZero(this decimal amount)
        {
            // Trailing zeros are trimmed on the text from decimal.ToString(), which follows the
            // current culture, and the result is parsed back with ToDecimal.
            return StringExtensions.RemoveLastZero(amount.ToString()).ToDecimal();
        }

        /// <summary>
        /// 相反数
        /// </summary>
        public static decimal Opposite(this decimal value)
        {
            return NumberUtil.Opposite(value);
        }

        /// <summary>
        /// 四舍五入保留指定位数小数
        /// </summary>
        public static decimal RoundFixed(this decimal value, int decimals)
        {
            return NumberUtil.RoundFixed(value, decimals);
        }

        /// <summary>
        /// 价格四舍五入，保留两位小数
        /// </summary>
        public static decimal RoundPrice(this decimal value)
        {
            // Prices and amounts both round to 2 places. The literal 2 matches
            // PriceConst.PriceScale and AmountScale but is not read from them.
            return NumberUtil.RoundFixed(value, 2);
        }

        /// <summary>
        /// 金额四舍五入，保留两位小数
        /// </summary>
        public static decimal RoundAmount(this decimal value)
        {
            return NumberUtil.RoundFixed(value, 2);
        }

        /// <summary>
        /// 小数位数
        /// </summary>
        public static int GetDecimalsCount(this decimal value)
        {
            return NumberUtil.GetDecimalsCount(value);
        }

        /// <summary>
        /// 元转分
        /// </summary>
        public static int YuanToFen(this decimal yuan)
        {
            return MoneyHelper.YuanToFen(yuan);
        }

        /// <summary>
        /// 分转元
        /// </summary>
        public static decimal FenToYuan(this int fen)
        {
            return MoneyHelper.FenToYuan(fen);
        }

        /// <summary>
        /// 取整数部分
        /// </summary>
        public static int GetInt(this decimal value)
        {
            // Truncates toward zero, so -3.7 gives -3 and 3.7 gives 3. A value outside the int
            // range makes the cast throw OverflowException.
            return (int)decimal.Truncate(value);
        }

        /// <summary>
        /// 整数本身（与decimal、string的GetInt一致）
        /// </summary>
        public static int GetInt(this int value)
        {
            // Returns its argument unchanged, so GetInt can be called on int and decimal alike.
            return value;
        }
    }
}
