/*
 * Forwards the tail-substring extension to MiveDor.Cashier's StringExtensions. The call is fully
 * qualified because both classes are named StringExtensions.
 */
namespace Product.Infrastructure.Extensions
{
    /// <summary>
    /// 字符串扩展
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// 取字符串末尾指定长度的部分
        /// </summary>
        public static string SubstringFromLast(this string value, int length)
        {
            return MiveDor.Cashier.Infrastructure.Extensions.StringExtensions.SubstringFromLast(value, length);
        }
    }
}
