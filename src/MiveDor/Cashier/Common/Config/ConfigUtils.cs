/*
 * Reads appSettings entries and joins key segments with a colon.
 */
using System.Configuration;

namespace MiveDor.Cashier.Common.Config
{
    /// <summary>
    /// 程序配置文件（appSettings）读取
    /// </summary>
    public static class ConfigUtils
    {
        /// <summary>
        /// 配置键的分隔符
        /// </summary>
        private const string KeySeparator = ":";

        /// <summary>
        /// 读取appSettings中的配置，不存在时返回空字符串
        /// </summary>
        public static string GetConfig(string key)
        {
            // A missing key returns an empty string instead of null, so callers should test with
            // IsNullOrEmpty.
            return ConfigurationManager.AppSettings[key] ?? string.Empty;
        }

        /// <summary>
        /// 组合多段为一个配置键，如 PayDeviceNumberRegister:商户号:终端号
        /// </summary>
        public static string ComposeKey(params string[] parts)
        {
            // Parts are joined as given, so ComposeKey("A", "B") gives "A:B", and a colon inside a
            // part is not escaped.
            return string.Join(KeySeparator, parts);
        }
    }
}
