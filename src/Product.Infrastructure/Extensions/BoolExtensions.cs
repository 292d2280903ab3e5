/*
 * Makes a bool-to-int extension available in this project's namespace. It forwards the call to the
 * same-named method in MiveDor.Cashier.Infrastructure.Extensions.
 */
namespace Product.Infrastructure.Extensions
{
    /// <summary>
    /// bool扩展
    /// </summary>
    public static class BoolExtensions
    {
        /// <summary>
        /// true为1，false为0
        /// </summary>
        public static int ToBoolInt(this bool value)
        {
            return MiveDor.Cashier.Infrastructure.Extensions.BoolExtensions.ToBoolInt(value);
        }
    }
}
