/*
 * Reads two facts about the running program: the IsOem flag from configuration, and a name_version
 * signature of the entry assembly. Both are recomputed on every access.
 */
using System.Reflection;
using MiveDor.Cashier.Common.Config;

namespace MiveDor.Cashier.Infrastructure.Helper
{
    /// <summary>
    /// 程序自身的信息
    /// </summary>
    public static class AppUtils
    {
        /// <summary>
        /// 是否OEM版本，取自程序配置IsOem（1或true）
        /// </summary>
        public static bool IsOem
        {
            get
            {
                var value = ConfigUtils.GetConfig("IsOem");
                // "1", or "true" in any letter case (bool.TryParse ignores case), counts as on.
                // Null, "0", "yes" or any other text counts as off.
                return "1".Equals(value) || bool.TryParse(value, out var result) && result;
            }
        }

        /// <summary>
        /// 程序签名：程序集名称与版本，如MiveDor.Cashier.UI_6.6.4.0
        /// </summary>
        public static string AppSign
        {
            get
            {
                // GetEntryAssembly can be null, for example when called from unmanaged hosts, so
                // the executing assembly is the fallback.
                var name = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName();
                return $"{name.Name}_{name.Version}";
            }
        }
    }
}
