/*
 * Makes decimal and Chinese-character input checks available in this namespace by forwarding to
 * MiveDor.Cashier.Infrastructure.Helper.ValidatorHelper, so results match that helper exactly. The
 * shared class name forces fully qualified calls, and hasChinese keeps the helper's lowercase
 * name.
 */
namespace Product.Infrastructure.Utils
{
    /// <summary>
    /// 输入校验
    /// </summary>
    public static class ValidatorHelper
    {
        /// <summary>
        /// 是否非负小数（输入过程中允许以小数点结尾）
        /// </summary>
        public static bool ValidateDecimal(string value)
        {
            return MiveDor.Cashier.Infrastructure.Helper.ValidatorHelper.ValidateDecimal(value);
        }

        /// <summary>
        /// 是否最多两位小数的非负数（输入过程中允许以小数点结尾）
        /// </summary>
        public static bool IsDecimal2(string value)
        {
            return MiveDor.Cashier.Infrastructure.Helper.ValidatorHelper.IsDecimal2(value);
        }

        /// <summary>
        /// 是否含有汉字
        /// </summary>
        public static bool hasChinese(string value)
        {
            return MiveDor.Cashier.Infrastructure.Helper.ValidatorHelper.hasChinese(value);
        }
    }
}
