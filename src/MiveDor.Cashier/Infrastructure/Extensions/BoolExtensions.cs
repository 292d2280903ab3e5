/*
 * Extension methods that map a bool to fixed display text (是/否 or 成功/失败) or to the integers 1 and
 * 0, each through a single conditional expression with no shared state.
 */
namespace MiveDor.Cashier.Infrastructure.Extensions
{
    /// <summary>
    /// bool扩展
    /// </summary>
    public static class BoolExtensions
    {
        /// <summary>
        /// true为"是"，false为"否"
        /// </summary>
        public static string ToYesNo(this bool value)
        {
            return value ? "是" : "否";
        }

        /// <summary>
        /// true为1，false为0（数据库存储用）
        /// </summary>
        public static int ToBoolInt(this bool value)
        {
            // Only 1 and 0 are ever produced, so code reading the stored value can treat 1 as
            // true.
            return value ? 1 : 0;
        }

        /// <summary>
        /// true为"成功"，false为"失败"
        /// </summary>
        public static string ToSuccessOrFailed(this bool value)
        {
            return value ? "成功" : "失败";
        }
    }
}
