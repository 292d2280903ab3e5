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
            // Goes through the string form, so only the scale changes, e.g. 3.3900m becomes 3.39m
            // with the same value.
            return StringExtensions.RemoveLastZero(amount.ToString()).ToDecimal();
        }
    }
}
