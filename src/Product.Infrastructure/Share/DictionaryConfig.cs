/*
 * Pairs a constant lookup key with a static, process-wide flag that holds that setting's current
 * value.
 */
using MiveDor.Cashier.Common.Config;

namespace Product.Infrastructure.Share
{
    public class DictionaryConfig
    {
        /// <summary>
        /// 次合酒自动拆合
        /// </summary>
        public const string AutoUnPack_Key = "AutoUnPack_Key";

        /// <summary>
        /// 次合酒自动拆合
        /// </summary>
        public static bool AutoUnPack_Value { get; set; }
    }
}
